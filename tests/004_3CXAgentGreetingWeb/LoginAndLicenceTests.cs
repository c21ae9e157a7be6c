using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Backend.Tests.AgentGreetingWebTests
{
    public class LoginAndLicenceTests
    {
        public LoginAndLicenceTests() => WebSession.StartSite();

        private static HttpStatusCode LogIn(WebSession browser, string extension, string pin)
        {
            browser.Get("Login.aspx");
            return browser.Post("Login.aspx", new Dictionary<string, string>
            {
                ["LoginDialog$tbExtension"] = extension, ["LoginDialog$tbPass"] = pin, ["LoginDialog$btnLogin"] = "Log in"
            }).StatusCode;
        }

        [Fact]
        public void LogIn_WithTheVoicemailPin_GoesToTheGreetingSettings_AndAWrongPinIsRefused()
        {
            using (var browser = new WebSession())
            {
                Assert.Equal(HttpStatusCode.OK, LogIn(browser, "101", "9999"));
                Assert.Equal("Login Unsuccessful.", browser.Text("LoginDialog_lblError"));
                Assert.Equal(HttpStatusCode.OK, LogIn(browser, "555", "1234"));
                Assert.Equal("Extension Not Found.", browser.Text("LoginDialog_lblError"));

                Assert.Equal(HttpStatusCode.Found, LogIn(browser, "101", "1234"));
                Assert.Equal("/AgentGreetingSettings.aspx", browser.Response.Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.OK, browser.Get("AgentGreetingSettings.aspx").StatusCode);
                Assert.Contains("grid", browser.Html);
            }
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

                Assert.StartsWith("The following error occurred when attempting to register: Registration refused", browser.Text("webLicensingControl_pcMsgBox_lblMsg"));
                Assert.Equal("Web Customer", StandIns.Scalar(StandIns.AgentGreeting, "SELECT SettingValue FROM Settings WHERE SettingID = 'CustName'"));
            }
        }
    }
}
