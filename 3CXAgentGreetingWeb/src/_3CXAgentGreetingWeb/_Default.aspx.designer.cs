namespace _3CXAgentGreetingWeb
{
    public partial class _Default
    {
        protected global::System.Web.UI.ScriptManager scriptmanager;
        protected global::System.Web.UI.WebControls.Label lblPublishWarning;
        protected global::System.Web.UI.UpdatePanel updAudiogrid;
        protected global::DevExpress.Web.ASPxGridView grid;
        protected global::DevExpress.Web.GridViewCommandColumnCustomButton btnPlay;
        protected global::DevExpress.Web.GridViewCommandColumnCustomButton btnRecord;
        protected global::DevExpress.Web.GridViewCommandColumnCustomButton btnDelete;
        protected global::System.Web.UI.UpdatePanel upFileName;
        protected global::DevExpress.Web.ASPxPopupControl pcFileName;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel1;
        protected global::System.Web.UI.WebControls.HiddenField txtDescriptio;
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
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl audioSources;
        protected global::System.Web.UI.WebControls.SqlDataSource sdsCode;
        protected global::System.Web.UI.WebControls.ObjectDataSource sdExtensionList;
        protected global::System.Web.UI.WebControls.ObjectDataSource sdFileNameList;
    }
}
