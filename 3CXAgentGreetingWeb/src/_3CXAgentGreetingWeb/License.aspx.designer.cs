namespace _3CXAgentGreetingWeb
{
    public partial class License
    {
        protected global::FenriTia.Web.Licensing.UI.WebLicensingControl webLicensingControl;
        protected global::System.Web.UI.UpdatePanel upMsgBox;
        protected global::DevExpress.Web.ASPxPopupControl pcMsgBox;
        protected global::DevExpress.Web.ASPxImage iIcon;
        protected global::DevExpress.Web.ASPxLabel lblMsg;
        protected global::DevExpress.Web.ASPxButton btnOK;
    }
}
