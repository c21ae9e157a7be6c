/*
 * Drives the agent-greeting web site through a WebSession logged in as extension 102, then checks
 * the SQL tables and the relay's files and actions that each page action leaves behind. xUnit
 * builds a fresh instance for every test, so the constructor logs in again and clears extension
 * 102's AgentSettings and AgentAudio rows, and Dispose closes the session. A recording is
 * simulated by adding a Done row to AgentAudio and writing a WAV named 102_id.wav into the relay's
 * agentgreeting call-flow folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests.AgentGreetingWebTests
{
    public class GreetingPagesTests : IDisposable
    {
        private const string Recordings = StandIns.PromptsPath + "Callflows/agentgreeting/";
        private readonly WebSession browser = new WebSession();

        public GreetingPagesTests()
        {
            WebSession.StartSite();
            browser.Get("Login.aspx");
            // Logs in through the login dialog's form fields as extension 102.
            browser.Post("Login.aspx", new Dictionary<string, string> { ["LoginDialog$tbExtension"] = "102", ["LoginDialog$tbPass"] = "2345", ["LoginDialog$btnLogin"] = "Log in" });
            StandIns.Scalar(StandIns.AgentGreeting, "DELETE FROM AgentSettings WHERE Extension = '102'");
            StandIns.Scalar(StandIns.AgentGreeting, "DELETE FROM AgentAudio WHERE Extension = '102'");
        }

        public void Dispose() => browser.Dispose();

        private static byte[] Wav(int milliseconds)
        {
            string file = Path.GetTempFileName();
            // The WAV is written to a temporary file, and its bytes are returned for use as an
            // upload body.
            StandIns.WriteWav(file, milliseconds);
            return File.ReadAllBytes(file);
        }

        /// <summary>A recording the call flow made for extension 102: its row and its file.</summary>
        private static int Recording(string name, int milliseconds)
        {
            int id = Convert.ToInt32(StandIns.Scalar(StandIns.AgentGreeting, "INSERT INTO AgentAudio (Extension, FileName, Status) OUTPUT INSERTED.Id VALUES ('102', @name, 'Done')", "@name", name));
            // The file name uses the id returned by the insert, so the row and the file always
            // match.
            StandIns.WriteWav(StandIns.RelayFile(Recordings + "102_" + id + ".wav"), milliseconds);
            return id;
        }

        private void AddGreeting(string queue, string recording, string ivr)
        {
            browser.Get("AgentGreetingSettings.aspx");
            // Two grid postbacks: "new" opens an empty row, and "update" submits its editor fields
            // with Duration 30 and Active checked.
            browser.PostBack("AgentGreetingSettings.aspx", "grid", "new");
            browser.PostBack("AgentGreetingSettings.aspx", "grid", "update", new Dictionary<string, string>
            {
                ["grid$e$Queue"] = queue, ["grid$e$Filename"] = recording, ["grid$e$IVR"] = ivr, ["grid$e$Duration"] = "30", ["grid$e$Active"] = "on"
            });
        }

        [Fact]
        public void AddingAGreetingRow_CreatesTheIvrWithThePromptFile_AndABlankQueueIsRefused()
        {
            StandIns.StartRelay();
            // IVR 9102 is deleted first, so the insert below has to create it anew.
            StandIns.Relay("GET", "/api/DeleteIVR/9102");
            Recording("welcome", 1500);

            AddGreeting("", "welcome", "9102");
            Assert.Equal("Error: 'Queue' field should not be blank.", browser.Text("pcMsgBox_lblMsg"));

            AddGreeting("801", "welcome", "9102");
            Assert.Equal("Insert Completed Successfully", browser.Text("pcMsgBox_lblMsg"));
            // The IVR's prompt must be the recording's name with _102.wav, the 1500 ms length must
            // be stored as FileDuration, and the prompt file must exist in the prompts folder.
            Assert.Contains("\"promptFilename\":\"welcome_102.wav\"", StandIns.Relay("GET", "/api/IVR/9102"));
            Assert.Equal("1500", StandIns.Scalar(StandIns.AgentGreeting, "SELECT FileDuration FROM AgentSettings WHERE Extension = '102' AND IVR = '9102'"));
            Assert.True(File.Exists(StandIns.RelayFile(StandIns.PromptsPath + "welcome_102.wav")));
        }

        [Fact]
        public void RecordOnTheSettingsPage_StoresTheRow_CallsTheAgent_AndKeepsThePromptFoldersFromOtherUsers()
        {
            var start = DateTime.Now;
            browser.Get("AgentGreetingSettings.aspx");
            // Submits the record dialog with description "fresh"; the page must add the row, place
            // exactly one call and set folder permissions twice.
            browser.Post("AgentGreetingSettings.aspx", new Dictionary<string, string> { ["pcFileName$txtDescription_inputs"] = "fresh", ["pcFileName$btnRecordMessage"] = "Record" });

            Assert.NotNull(StandIns.Scalar(StandIns.AgentGreeting, "SELECT Id FROM AgentAudio WHERE Extension = '102' AND FileName = 'fresh'"));
            Assert.Single(StandIns.RelayActions("MakeCall", start));
            var rights = StandIns.RelayActions("SetLinuxFolderPermissions", start).Select(a => (string)a["args"]["permissions"]).ToList();
            // The recursive "-R 775 *" must come before the plain "775".
            Assert.Equal(new[] { "-R 775 *", "775" }, rights);
        }

        [Fact]
        public void Play_MakesTheMp3()
        {
            int id = Recording("hello", 1000);
            browser.Get("Contact.aspx");
            browser.Post("Contact.aspx", new Dictionary<string, string> { ["gvAudioFiles$sel"] = id.ToString(), ["btnPlay"] = "Play" });

            // The page must reference a Temp/102_digits.mp3 file and show the popup.
            string mp3 = Regex.Match(browser.Html, "src=\"Temp/(102_[0-9]+\\.mp3)\"").Groups[1].Value;
            Assert.NotEqual("", mp3);
            Assert.Contains("display:block", Regex.Match(browser.Html, "id=\"popup\"[^>]*").Value);
            var bytes = File.ReadAllBytes(Path.Combine(StandIns.Root, "3CXAgentGreetingWeb", "site", "Temp", mp3));
            // An MP3 file starts either with a frame sync byte 0xFF or with an ID3 tag, so either
            // one is accepted.
            Assert.True(bytes.Length > 0 && (bytes[0] == 0xFF || (bytes[0] == 'I' && bytes[1] == 'D' && bytes[2] == '3')));
        }

        [Fact]
        public void UploadedWav_StoresTheRowAndTheFile_AndDeleteRemovesBoth()
        {
            browser.Get("Contact.aspx");
            // Uploads an 800 ms WAV named uploaded.wav through field uc; the stored FileName must
            // be "uploaded", without the .wav.
            browser.Post("Contact.aspx", new Dictionary<string, string>(), "uc", "uploaded.wav", Wav(800));

            object id = StandIns.Scalar(StandIns.AgentGreeting, "SELECT Id FROM AgentAudio WHERE Extension = '102' AND FileName = 'uploaded'");
            Assert.NotNull(id);
            string file = StandIns.RelayFile(Recordings + "102_" + id + ".wav");
            Assert.True(File.Exists(file));
            // After a fresh GET, the page must list the upload by name.
            Assert.Contains("value=\"uploaded\"", browser.Get("Contact.aspx").Content.ReadAsStringAsync().Result);

            browser.Post("Contact.aspx", new Dictionary<string, string> { ["gvAudioFiles$sel"] = id.ToString(), ["btnDelete"] = "Delete" });

            // Delete must remove both the WAV file and the AgentAudio row.
            Assert.False(File.Exists(file));
            Assert.Null(StandIns.Scalar(StandIns.AgentGreeting, "SELECT Id FROM AgentAudio WHERE Extension = '102' AND FileName = 'uploaded'"));
        }
    }
}
