using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Installer;
using Xunit;

namespace Backend.Tests.InstallerTests
{
    public class InstallerTests : IDisposable
    {
        private const string CallFlowRoot = "/var/lib/3cxpbx/Instance1/Data/Ivr/Voice-Apps/";
        private readonly string previousDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// A new GUID for each test instance keeps the test folders apart.
        /// </summary>
        private readonly string workingDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install-" + Guid.NewGuid().ToString("N"));
        private readonly DateTime start = DateTime.Now;

        public InstallerTests()
        {
            StandIns.StartRelay();
            Directory.CreateDirectory(workingDir);
            // The default settings file shipped beside the installer, and the call-flow packages.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanvoLix-AgentGreeting-Settings.txt"), Path.Combine(workingDir, "LanvoLix-AgentGreeting-Settings.txt"));
            Package("AgentGreeting_update7.zip", "update7");
            Package("AgentGreeting.zip", "original");
            // The current directory is moved here only after the files are in place, and Dispose
            // restores the previous one.
            Environment.CurrentDirectory = workingDir;
            // Deleting the earlier upload means a zip left from another test cannot satisfy
            // UploadedPackage.
            File.Delete(StandIns.RelayFile("/opt/lanvolix/relay/Upload/AgentGreeting.zip"));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(workingDir, true);
            StandIns.Relay("POST", "/standin/version/18.0.5.418");
        }

        private void Package(string name, string content)
        {
            // Each package holds only a marker text, so reading the uploaded zip shows which
            // package was chosen.
            using (var zip = ZipFile.Open(Path.Combine(workingDir, name), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("package.txt").Open()))
                writer.Write(content);
        }

        /// <summary>
        /// The relay host and port point the installer at the local relay; the connection string is
        /// the test's own.
        /// </summary>
        private static void Install(string connectionString) =>
            new AgentGreetingInstaller(new string[0]).Install(new Dictionary<string, string>
            {
                ["RELAYSERVICEHOST"] = "127.0.0.1", ["RELAYSERVICEPORT"] = "8800", ["CONNECTIONSTRING"] = connectionString
            });

        private static string UploadedPackage()
        {
            using (var zip = ZipFile.OpenRead(StandIns.RelayFile("/opt/lanvolix/relay/Upload/AgentGreeting.zip")))
                return new StreamReader(zip.GetEntry("package.txt").Open()).ReadToEnd();
        }

        [Fact]
        public void PreInstall_UploadsTheRewrittenSettings_PublishesThePackage_AndUploadsAgentGreetingUtils()
        {
            Install("Data Source=127.0.0.1,14330;User ID=sa;Password=pw");

            var settings = File.ReadAllLines(StandIns.RelayFile(CallFlowRoot + "AgentGreeting/LanvoLix-AgentGreeting-Settings.txt"));
            // The stored connection string gets an Initial Catalog appended when the given one has
            // none. Each settings line is a Name,Value pair.
            Assert.Contains("ConnectionString,Data Source=127.0.0.1,14330;User ID=sa;Password=pw;Initial Catalog=3CX Agent Greeting", settings);
            Assert.Contains("WorkingDir," + CallFlowRoot, settings);
            Assert.Contains("RelayHost,127.0.0.1", settings);
            Assert.Contains("RelayPort,8800", settings);
            Assert.Single(StandIns.RelayActions("GUIInstallerCFDPublish", start));
            Assert.Equal("update7", UploadedPackage());
            Assert.Equal(2, StandIns.RelayActions("SetLinuxFolderPermissions", start).Count);
            // The folders are not made writable for every local user.
            Assert.All(StandIns.RelayActions("SetLinuxFolderPermissions", start), a => Assert.Equal("-R 775 *", (string)a["args"]["permissions"]));
            // The helper DLL next to the test binaries must arrive byte for byte in the
            // AgentGreeting call-flow folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgentGreetingUtils.dll")),
                File.ReadAllBytes(StandIns.RelayFile(CallFlowRoot + "AgentGreeting/AgentGreetingUtils.dll")));
        }

        [Fact]
        public void PreInstall_FailsTheInstall_WhenTheRelayPortIsLeftBlank()
        {
            // A blank port makes Install throw, and nothing is published before it does.
            Assert.ThrowsAny<Exception>(() => new AgentGreetingInstaller(new string[0]).Install(new Dictionary<string, string>
            {
                ["RELAYSERVICEHOST"] = "127.0.0.1", ["RELAYSERVICEPORT"] = "", ["CONNECTIONSTRING"] = "Data Source=127.0.0.1,14330;User ID=sa;Password=pw"
            }));
            Assert.Empty(StandIns.RelayActions("GUIInstallerCFDPublish", start));
        }

        [Fact]
        public void Package_IsChosenByTheRelaysFullVersion()
        {
            StandIns.Relay("POST", "/standin/version/16.0.5");
            Install("Data Source=127.0.0.1,14330;Initial Catalog=3CX Agent Greeting;User ID=sa;Password=pw");
            Assert.Equal("original", UploadedPackage());

            StandIns.Relay("POST", "/standin/version/18.0.5.418");
            Install("Data Source=127.0.0.1,14330;Initial Catalog=3CX Agent Greeting;User ID=sa;Password=pw");
            Assert.Equal("update7", UploadedPackage());
        }
    }
}
