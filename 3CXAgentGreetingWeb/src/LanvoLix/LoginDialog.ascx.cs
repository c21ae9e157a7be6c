/*
 * Wraps the login form's controls in properties and passes the form's load and login button events
 * on to the hosting page.
 */
using System;

namespace LanvoLix
{
    public partial class LoginDialog : System.Web.UI.UserControl
    {
        public string lblErrorText { get { return lblError.Text; } set { lblError.Text = value; } }
        public string tbExtensionText { get { return tbExtension.Text; } set { tbExtension.Text = value; } }
        public string tbPasswordText { get { return tbPass.Text; } set { tbPass.Text = value; } }
        public bool Remembermecheck { get { return rememberme.Checked; } set { rememberme.Checked = value; } }
        /// <summary>
        /// Sets the password box's HTML type attribute, for example "text" to show the typed
        /// password.
        /// </summary>
        public string ChangeTextModePassword { set { tbPass.Attributes.Add("type", value); } }

        public event EventHandler btnLogin_click;
        public event EventHandler page_load;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both events are raised with no null check, so the hosting page has to subscribe to
            // each one before it fires.
            page_load(sender, e);
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            btnLogin_click(sender, e);
        }
    }
}
