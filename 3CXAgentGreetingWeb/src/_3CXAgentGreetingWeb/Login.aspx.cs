/*
 * Runs the extension login page. It pre-fills the dialog from remember-me cookies and checks the
 * extension and PIN against the relay on a button click or an automatic re-login. On success it
 * stores the extension, display name and auth level in session and redirects to the settings page
 * or a local return URL. Login3CX returns either the display name or a marker string that
 * btnLogin_Click maps to an error message, so the markers and the switch must stay in step.
 */
using System;
using System.Web;
using System.Web.UI;
using _3CXAgentGreeting.Shared;
using FenriTia.Common.Extensions;
using FenriTia.Logging;

namespace _3CXAgentGreetingWeb
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Set to false only by the automatic re-login in Page_Load, so that path never deletes the
        /// remember-me cookies.
        /// </summary>
        public bool ClearCookies = true;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                HttpCookie userinfo = Request.Cookies["userid"];
                HttpCookie pwdinfo = Request.Cookies["pwd"];
                HttpCookie chkinfo = Request.Cookies["chk"];
                // A logout parameter with any value marks the session, and the cookie-based
                // automatic login below is then skipped.
                if (Request.QueryString["logout"] != null)
                    Session["LoggedOut"] = true;

                if (!IsPostBack)
                {
                    if (userinfo != null)
                        LoginDialog.tbExtensionText = userinfo.Value;

                    // The stored PIN is assigned while the box is in SingleLine mode, and the mode
                    // returns to Password only afterwards, so keep the assignment between these
                    // two calls.
                    LoginDialog.ChangeTextModePassword = "SingleLine";
                    if (pwdinfo != null)
                        LoginDialog.tbPasswordText = pwdinfo.Value.QuickDecrypt();

                    // A chk value other than "True" or "False" throws here. The catch logs it, and
                    // the rest of Page_Load, including the handler wiring, is skipped.
                    if (chkinfo != null)
                        LoginDialog.Remembermecheck = Convert.ToBoolean(chkinfo.Value);

                    LoginDialog.ChangeTextModePassword = "Password";
                }

                // Wired on every request, postbacks included, because event handlers are not kept
                // between requests.
                LoginDialog.btnLogin_click += btnLogin_Click;

                // LoginExt is non-null once any earlier attempt in this session has run. A
                // returning session is therefore reset to logged out first, and then logged in
                // again from the cookie values, but only when all three cookies exist and the user
                // has not logged out.
                if (Session["LoginExt"] != null)
                {
                    Session["LoginExt"] = string.Empty;
                    Session["LoginName"] = string.Empty;
                    Session["AuthLevel"] = AuthLevel.NotLoggedIn;
                    if (userinfo != null && pwdinfo != null && chkinfo != null)
                    {
                        // The "is true" test treats a missing LoggedOut entry as not logged out.
                        if (!(Session["LoggedOut"] is true))
                        {
                            ClearCookies = false;
                            btnLogin_Click(sender, e);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Global.AppLog.WriteError(x, "");
            }
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string nativeext = string.Empty;
            try
            {
                var userinfo = new HttpCookie("userid");
                var pwdinfo = new HttpCookie("pwd");
                var chkinfo = new HttpCookie("chk");
                // With the box ticked, the extension, the PIN passed through QuickEncrypt and the
                // checkbox state are stored for seven days.
                if (LoginDialog.Remembermecheck)
                {
                    userinfo.Value = LoginDialog.tbExtensionText;
                    pwdinfo.Value = LoginDialog.tbPasswordText.QuickEncrypt();
                    chkinfo.Value = LoginDialog.Remembermecheck.ToString();
                    userinfo.Expires = DateTime.Now.AddDays(7);
                    pwdinfo.Expires = DateTime.Now.AddDays(7);
                    chkinfo.Expires = DateTime.Now.AddDays(7);
                    // Script can't read them, and over https they are never sent in clear.
                    userinfo.HttpOnly = pwdinfo.HttpOnly = chkinfo.HttpOnly = true;
                    // Secure follows the current request, so on plain http the cookies are still
                    // set and sent back.
                    userinfo.Secure = pwdinfo.Secure = chkinfo.Secure = Request.IsSecureConnection;

                    Response.Cookies.Add(userinfo);
                    Response.Cookies.Add(pwdinfo);
                    Response.Cookies.Add(chkinfo);
                }
                else
                {
                    // Cookies are removed only when all three came with the request and
                    // ClearCookies is still true. Expiring them a day in the past makes the
                    // browser drop them.
                    if (Request.Cookies["userid"] != null && Request.Cookies["pwd"] != null && Request.Cookies["chk"] != null && ClearCookies)
                    {
                        var Delete_userinfo = new HttpCookie("userid");
                        var Delete_pwdinfo = new HttpCookie("pwd");
                        var Delete_chkinfo = new HttpCookie("chk");
                        Delete_userinfo.Expires = DateTime.Now.AddDays(-1);
                        Delete_pwdinfo.Expires = DateTime.Now.AddDays(-1);
                        Delete_chkinfo.Expires = DateTime.Now.AddDays(-1);
                        Response.Cookies.Add(Delete_userinfo);
                        Response.Cookies.Add(Delete_pwdinfo);
                        Response.Cookies.Add(Delete_chkinfo);
                    }
                }

                // Session is reset before the check, so a failed attempt leaves no earlier login
                // in place.
                Session["LoginExt"] = string.Empty;
                Session["LoginName"] = string.Empty;
                Session["AuthLevel"] = AuthLevel.NotLoggedIn;
                bool nativeextencountered = false;
                // If the extension or PIN is empty, the check is skipped entirely: no error text
                // is set and no redirect happens.
                if (LoginDialog.tbExtensionText.Length > 0 && LoginDialog.tbPasswordText.Length > 0)
                {
                    nativeext = Login3CX(LoginDialog.tbExtensionText, LoginDialog.tbPasswordText);
                    // Any string that is not one of these markers counts as success, "[No Name
                    // Configured]" included. When UseCoreRelay is off, Login3CX returns an empty
                    // string, which falls into the first case.
                    switch (nativeext)
                    {
                        case "":
                            LoginDialog.lblErrorText = "Login Unsuccessful.";
                            nativeextencountered = false;
                            break;
                        case "TenantNotFound":
                            LoginDialog.lblErrorText = "Tenant Not Found.";
                            nativeextencountered = false;
                            break;
                        case "ExtensionNotFound":
                            LoginDialog.lblErrorText = "Extension Not Found.";
                            nativeextencountered = false;
                            break;
                        case "Error":
                            LoginDialog.lblErrorText = "Error accessing 3CX";
                            nativeextencountered = false;
                            break;
                        case "Incorrect3CXVersion":
                            LoginDialog.lblErrorText = "Incorrect 3CX Version";
                            nativeextencountered = false;
                            break;
                        default:
                            LoginDialog.lblErrorText = "";
                            nativeextencountered = true;
                            break;
                    }

                    if (nativeextencountered)
                    {
                        string returnstring = string.Empty;
                        Session["LoggedOut"] = false;

                        Session["LoginExt"] = LoginDialog.tbExtensionText.Trim();
                        Session["LoginName"] = nativeext;
                        // Even after the PIN matches, the login is refused when Level reports
                        // NotLoggedIn. Level is called only after LoginExt and LoginName are in
                        // session.
                        int iAuth = AuthLevel.Level();
                        Session["AuthLevel"] = iAuth;
                        if (iAuth == AuthLevel.NotLoggedIn)
                        {
                            LoginDialog.lblErrorText = "Login failed";
                            nativeextencountered = false;
                        }
                        else
                        {
                            nativeextencountered = true;
                            returnstring = "~/AgentGreetingSettings.aspx";
                        }

                        // The first query value, whatever its key, becomes the return URL only if
                        // IsLocalUrl accepts it. For example, "?logout=1" gives "1", which is
                        // rejected, so the settings page is used. Passing false lets the request
                        // finish instead of aborting it.
                        if (Request.QueryString.Count > 0 & nativeextencountered && IsLocalUrl(Request.QueryString[0]))
                        {
                            Response.Redirect(Request.QueryString[0].ToString(), false);
                        }
                        else if (nativeextencountered)
                        {
                            Response.Redirect(returnstring, false);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                LoginDialog.lblErrorText = "Critical Error.  See Server Event Logs";
                Global.AppLog.WriteError(x, "");
            }
        }

        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            if (url.StartsWith("~/"))
                url = url.Substring(1);
            if (url[0] == '/')
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            return false;
        }

        /// <summary>
        /// Looks up the extension through the relay and compares the given password with its VMPIN
        /// exactly. It returns "ExtensionNotFound", an empty string on a mismatch or when
        /// UseCoreRelay is off, "Error" on any exception, or the trimmed "First Last" name.
        /// </summary>
        public string Login3CX(string ext, string password)
        {
            var fullName = string.Empty;
            try
            {
                if (MySettings.UseCoreRelay)
                {
                    var extension = System.Threading.Tasks.Task.Run(async () => await Global.rsClient.GetExtensionByNumber(ext)).Result;

                    if (extension == null)
                    {
                        fullName = "ExtensionNotFound";
                        Global.AppLog.WriteError("ExtensionNotFound");
                        return fullName;
                    }

                    bool pinMatches = extension.VMPIN == password;
                    if (!pinMatches)
                    {
                        fullName = string.Empty;
                        return fullName;
                    }

                    // If both names are empty this yields a single space, which the check below
                    // catches. If only one is missing, the stray space is removed by the final
                    // Trim.
                    fullName = $"{ extension.FirstName} { extension.LastName}";
                    if (string.IsNullOrWhiteSpace(fullName))
                    {
                        fullName = "[No Name Configured]";
                    }
                }
            }
            catch (Exception x)
            {
                fullName = "Error";
                Global.AppLog.WriteError(x, "");
            }
            return fullName.Trim();
        }
    }
}
