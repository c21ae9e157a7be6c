/*
 * On the first load of the licence page, shows an error popup if an auth key is configured and the
 * licence has expired. DialogShow fills the popup's header, width, message and icon, marks it to
 * show on render, and refreshes its update panel.
 */
using System;
using _3CXAgentGreeting.Shared;
using DevExpress.Web;
using FenriTia.Common.Extensions;
using FenriTia.Logging;
using FenriTia.Licensing;
using FenriTia.Web.Licensing.UI;

namespace _3CXAgentGreetingWeb
{
    public partial class License : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    if (!string.IsNullOrEmpty(MySettings.AuthKey))
                    {
                        if (AuthLevel.isLicenseExpired())
                        {
                            DialogShow("License Expired", "Error", "Error.png");
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Any exception is logged, and its message is shown in the same popup.
                Global.AppLog.WriteError(x, "");
                DialogShow(x.Message, "Error", "Error.png");
            }
        }

        protected void DialogShow(string BodyText, string HeaderText = "", string Icon = "Info.png", int width = 250)
        {
            try
            {
                pcMsgBox.HeaderText = HeaderText;
                pcMsgBox.Width = width;
                lblMsg.Text = BodyText;
                // Icon names a file under ~/Images/, so "Error.png" becomes "~/Images/Error.png".
                iIcon.ImageUrl = "~/Images/" + Icon;
                pcMsgBox.ShowOnPageLoad = true;
                upMsgBox.Update();
            }
            catch (Exception)
            {
            }
        }

    }
}
