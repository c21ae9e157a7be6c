namespace _3CXAgentGreetingWeb
{
    public partial class Contact
    {
        protected global::System.Web.UI.ScriptManager scriptmanager;
        protected global::System.Web.UI.UpdatePanel updAudioFiles;
        protected global::DevExpress.Web.ASPxGridView gvAudioFiles;
        protected global::DevExpress.Web.ASPxButton btnAdd;
        protected global::DevExpress.Web.ASPxButton btnPlay;
        protected global::DevExpress.Web.ASPxButton btnDelete;
        protected global::DevExpress.Web.ASPxUploadControl uc;
        protected global::System.Web.UI.UpdatePanel upFileName;
        protected global::DevExpress.Web.ASPxPopupControl pcFileName;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel1;
        protected global::DevExpress.Web.ASPxTextBox txtDescription_inputs;
        protected global::DevExpress.Web.ASPxButton btnRecordMessage;
        protected global::System.Web.UI.UpdatePanel upMsgBox;
        protected global::DevExpress.Web.ASPxPopupControl pcMsgBox;
        protected global::DevExpress.Web.ASPxImage iIcon;
        protected global::DevExpress.Web.ASPxLabel lblMsg;
        protected global::DevExpress.Web.ASPxButton btnOK;
        protected global::System.Web.UI.UpdatePanel upPopup;
        protected global::DevExpress.Web.ASPxPopupControl popup;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;
        protected global::DevExpress.Web.ASPxLabel lblFileName;
        protected global::System.Web.UI.WebControls.SqlDataSource sdsAudioFiles;
    }
}
