/*
 * Drives the web site's log-in and licence pages through a WebSession, posting form fields under
 * their ASP.NET control names and checking status codes, redirect targets, label texts and
 * cookies. Each test opens its own session, and the constructor calls WebSession.StartSite before
 * every test. The test without a log-in also reads the actions the relay recorded, to show that no
 * page handler ran. The licence test reads the Settings table straight from the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests.AgentGreetingWebTests
{
    public class LoginAndLicenceTests
    {
        public LoginAndLicenceTests() => WebSession.StartSite();

        /// <summary>
        /// Gets Login.aspx before posting, so every post follows a fresh load of the form. The
        /// field names are the controls' posted names, with $ between naming containers. The
        /// returned status is 302 Found when the log-in is accepted and 200 OK when the form comes
        /// back with an error.
        /// </summary>
        private static HttpStatusCode LogIn(WebSession browser, string extension, string pin, bool rememberMe = false)
        {
            browser.Get("Login.aspx");
            var fields = new Dictionary<string, string>
            {
                ["LoginDialog$tbExtension"] = extension, ["LoginDialog$tbPass"] = pin, ["LoginDialog$btnLogin"] = "Log in"
            };
            // The check box is sent only when ticked, as a browser does, because an unticked box
            // posts nothing.
            if (rememberMe) fields["LoginDialog$rememberme"] = "on";
            return browser.Post("Login.aspx", fields).StatusCode;
        }

        [Fact]
        public void LogIn_WithTheVoicemailPin_GoesToTheGreetingSettings_AndAWrongPinIsRefused()
        {
            using (var browser = new WebSession())
            {
                // A wrong PIN for a known extension and an unknown extension both come back as 200
                // with the form. Only the error label's text tells the two cases apart.
                Assert.Equal(HttpStatusCode.OK, LogIn(browser, "101", "9999"));
                Assert.Equal("Login Unsuccessful.", browser.Text("LoginDialog_lblError"));
                Assert.Equal(HttpStatusCode.OK, LogIn(browser, "555", "1234"));
                Assert.Equal("Extension Not Found.", browser.Text("LoginDialog_lblError"));

                // Only the right PIN gives a 302 to the greeting settings page, and the session's
                // cookies then let that page load with its grid.
                Assert.Equal(HttpStatusCode.Found, LogIn(browser, "101", "1234"));
                Assert.Equal("/AgentGreetingSettings.aspx", browser.Response.Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.OK, browser.Get("AgentGreetingSettings.aspx").StatusCode);
                Assert.Contains("grid", browser.Html);

                // Log out after a log-in with Remember me: the log-in form shows, the pages send back to it, and logging in again works.
                Assert.Equal(HttpStatusCode.Found, LogIn(browser, "101", "1234", rememberMe: true));
                // Remember me shows up as a pwd cookie, and that cookie must carry HttpOnly.
                Assert.Contains(browser.Response.Headers.GetValues("Set-Cookie"), c => c.StartsWith("pwd=") && c.Contains("HttpOnly"));
                browser.Get("AgentGreetingSettings.aspx");
                // The log-out link is found by its text in the page's HTML, not by a fixed URL.
                // After it, the log-in form still has 101 filled in, and the settings page sends
                // back to Login.aspx.
                Assert.Equal(HttpStatusCode.OK, browser.Get(Regex.Match(browser.Html, "href=\"([^\"]+)\">Log out").Groups[1].Value).StatusCode);
                Assert.Contains("id=\"LoginDialog_tbExtension\" value=\"101\"", browser.Html);
                Assert.Equal(HttpStatusCode.Found, browser.Get("AgentGreetingSettings.aspx").StatusCode);
                Assert.EndsWith("/Login.aspx", browser.Response.Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.Found, LogIn(browser, "101", "1234"));
            }
        }

        [Fact]
        public void WithoutALogIn_ThePagesEndAtTheRedirect_AndTheirPostbacksRunNoHandler()
        {
            // Taken before any request, so RelayActions counts only actions from this test
            // onwards.
            var start = System.DateTime.Now;
            using (var stranger = new WebSession())
            {
                Assert.Equal(HttpStatusCode.Found, stranger.Get("Contact.aspx").StatusCode);
                // No __VIEWSTATE in the body shows the page stopped at the redirect instead of
                // rendering its form.
                Assert.DoesNotContain("__VIEWSTATE", stranger.Html);
                Assert.Equal(HttpStatusCode.Found, stranger.Get("AgentGreetingSettings.aspx").StatusCode);
                Assert.DoesNotContain("__VIEWSTATE", stranger.Html);

                // This postback names the record button as its event. After the session ends, the
                // test checks that the relay recorded no SetLinuxFolderPermissions action since
                // start.
                stranger.Post("AgentGreetingSettings.aspx", new Dictionary<string, string> { ["pcFileName$txtDescription_inputs"] = "x", ["pcFileName$btnRecordMessage"] = "Record" });
                Assert.Equal(HttpStatusCode.Found, stranger.Response.StatusCode);
            }
            Assert.Empty(StandIns.RelayActions("SetLinuxFolderPermissions", start));
        }

        [Fact]
        public void LicenceRegistration_IsRefused()
        {
            using (var browser = new WebSession())
            {
                browser.Get("License.aspx");
                browser.Post("License.aspx", new Dictionary<string, string>
                {
                    ["webLicensingControl$fvSettingsReg$tbKey"] = "KEY-1234",
                    ["webLicensingControl$fvSettingsReg$tbCustName"] = "Web Customer",
                    ["webLicensingControl$fvSettingsReg$btnRegister"] = "Register"
                });

                // The error box shows the refusal. The customer name is still found in the
                // Settings table under CustName after the refused registration.
                Assert.StartsWith("The following error occurred when attempting to register: Registration refused", browser.Text("webLicensingControl_pcMsgBox_lblMsg"));
                Assert.Equal("Web Customer", StandIns.Scalar(StandIns.AgentGreeting, "SELECT SettingValue FROM Settings WHERE SettingID = 'CustName'"));
            }
        }
    }
}
