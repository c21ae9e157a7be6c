/*
 * Builds an installer that sets up a Windows service, a web site on port 7800 and a database, and
 * deploys a call-flow package through a relay service before the install completes. The
 * constructor fills the definition lists and requirement flags that the base installer reads.
 * PreInstallMethod takes host, port and connection string from its arguments and builds the shared
 * static client. It then queries the relay for the server OS, paths and version, rewrites a local
 * settings file and uploads it with the chosen package. After a good upload it publishes the
 * package, sets folder permissions and uploads embedded libraries, blocking on every relay call.
 */
using System;
using System.Collections.Generic;
using FenriTia.Install;
using FenriTia.Install.UI;
using FenriTia.Logging;
using System.Diagnostics;
using RelayServices.Shared;
using System.IO;
using System.Threading.Tasks;

namespace Installer
{
    public class AgentGreetingInstaller: FenriTiaInstaller
    {
        /// <summary>
        /// Filled only inside PreInstallMethod after the package upload succeeds; until then it is
        /// null.
        /// </summary>
        public List<CustomEmbeddedFile> CustomEmbeddedFilesFor3CXProgramFilesBinFolder { get; set; } 
        /// <summary>
        /// Static, so every instance shares one client; each PreInstallMethod run replaces it with
        /// a client for the argument host and port over http under the base path "api".
        /// </summary>
        public static Client rsClient { get; set; }
        /// <summary>
        /// Also names the Windows service, its description and the database in the constructor.
        /// </summary>
        public override string ApplicationName
        {
            get { return "3CX Agent Greeting"; }
        }

        public override Type InstallerType
        {
            get { return typeof(AgentGreetingInstaller); }
        }
        static FenriTiaLogger vtLogger = new FenriTiaLogger("3CX Agent Greeting GUIInstaller",true);

        public AgentGreetingInstaller(string[] args)
            : base(args)
        {
            // Describe lists a definition only when its install flag is true, so setting
            // InstallWindowsService to false leaves the service out.
            WindowsServiceDefinitions = new List<WindowsServiceInstallDefinition>()
            {
                new WindowsServiceInstallDefinition(this)
                {
                    InstallWindowsService = true,
                    InstallPackageName = "3CXAgentGreetingServiceFiles.zip",
                    WindowsServiceName = ApplicationName,
                    WindowsServiceDescription = "Service for " + ApplicationName,
                    WindowsServiceExeFileName = "3CXAgentGreeting.Service.exe",
                    WindowsServiceDestinationFolder = "ProgramFilesAppFolder",
                    UseDelayedStart = true,
                    UpdateAppConfigConnectionString = true
                }
            };

            WebsiteInstallDefinitions = new List<WebsiteInstallDefinition>()
            {
                new WebsiteInstallDefinition(this)
                {
                    CreateWebRootFolder = true,
                    InstallWebSite = true,
                    WebsitePort = 7800,
                    InstallPackageName = "3CXAgentGreetingWebsiteFiles.zip",
                    UpdateWebConfigConnectionString = true,
                    WebShortcutIconFile = "Agent Greeting.ico",
                    CreateWebDesktopShortcut = true
                }
            };

            // The database takes ApplicationName as its name, which matches the catalog name
            // written into the settings file below.
            DatabaseInstallDefinitions = new List<DatabaseInstallDefinition>()
            {
                new DatabaseInstallDefinition(this)
                {
                    InstallDatabase = true,
                    InstallPackageName = "DatabaseDeployment.zip",
                    DatabaseName = ApplicationName
                }
            };

            CreateEventSources = true;
            ShowRunAppOnComplete = false;
            // The relay must be reached directly, not through Azure, and be at least
            // MinRelayVersion.
            Require3cxRelayServicesAzure = false;
            Require3cxRelayServicesDirect = true;
            RequireLanvoLixCloudAccount = false;
            InstallWindowsFeatureIIS = true;
            MinRelayVersion = "16.0.92";

        }

        /// <summary>
        /// Empty, so every deployment step happens in PreInstallMethod, which Install runs first.
        /// </summary>
        protected override void PostInstallMethod(Dictionary<string, string> args)
        {
        }

        protected override void PostUninstallMethod(Dictionary<string, string> args)
        {
        }

        protected override void PreInstallMethod(Dictionary<string, string> args)
        {
            // Any exception, including a missing key in args, is logged and passed on to the base
            // installer, so the install is shown as failed.
            try
            {
                // Holds the result of the latest upload or publish; each step overwrites it.
                bool uploadstatus = false;
                string fileName = string.Empty;

                //get value from installer
                string relayHost = args["RELAYSERVICEHOST"];
                string relayPort = args["RELAYSERVICEPORT"];
                string connString = args["CONNECTIONSTRING"];

                // A port that is not a whole number makes Convert.ToInt32 throw, which the catch
                // below logs and rethrows.
                rsClient = new Client("http",
                                    relayHost,
                                    Convert.ToInt32(relayPort),
                                    "api");
                vtLogger.WriteWarning(string.Format("GUIINstaller relaydns: {0},relayport: {1}", relayHost, relayPort));
                string pathType = string.Empty;
                string relayPath = string.Empty;

                //get server OS
                string operatingSystem = Task.Run(() => rsClient.GetServerOperatingSystem()).Result;
                vtLogger.WriteWarning(string.Format("GUIINstaller operatingSystem: {0}", operatingSystem));

                // Any OS string containing WINDOWS picks a backslash separator and the Windows
                // upload folder; every other value picks the Linux layout.
                if (operatingSystem.Contains("WINDOWS"))
                {
                    pathType = "\\";
                    relayPath = "C:\\Program Files\\LanvoLix\\3CX LanvoLix Relay\\Upload\\";
                }
                else
                {
                    pathType = "/";
                    relayPath = "/opt/lanvolix/relay/Upload/";
                }

                // The settings file and package zips are read from the process's current
                // directory, while embedded files below come from the application's base
                // directory.
                string workingDirectory = Environment.CurrentDirectory;
                // Concatenated directly with "AgentGreeting" below, with no separator added
                // between them.
                string destpath = Task.Run(() => rsClient.GetCFDVoiceAppRootPath()).Result;

                string destBinPath = Task.Run(() => rsClient.Get3cxBinPath()).Result;

                string fullVersion = Task.Run(() => rsClient.Get3CXFullVersion()).Result;
                string[] version = fullVersion.Split('.');
                fullVersion = version[0].Trim() + "." + version[1].Trim();

                // Only the third version part is compared numerically, so 16.0.5 takes
                // AgentGreeting.zip and 16.0.6 takes AgentGreeting_update7.zip. A major version of
                // 18.0 always takes the update package, whatever its third part. A version string
                // with fewer than three parts throws here, and the catch below fails the whole
                // step.
                if (Convert.ToInt32(version[2].Trim()) >= 6 || fullVersion.Contains("18.0"))
                {
                    fileName = "AgentGreeting_update7.zip";
                }
                else
                {
                    fileName = "AgentGreeting.zip";
                }

                vtLogger.WriteWarning(string.Format("GUIINstaller destBinPath: {0}," +
                       "destpath: {1}, workingDirectory:{2}, filename:{3}",
                       destBinPath, destpath, workingDirectory, fileName));

                // Without this file nothing is uploaded or published, and the method returns
                // without an error.
                if (File.Exists(workingDirectory + "\\LanvoLix-AgentGreeting-Settings.txt"))
                {
                    string settingsText = File.ReadAllText(workingDirectory + "\\LanvoLix-AgentGreeting-Settings.txt");

                    // A connection string that already names the database is used as given. Any
                    // other gets the catalog appended, so "Data Source=srv;Integrated
                    // Security=True" ends in ";Initial Catalog=3CX Agent Greeting".
                    if (connString.Contains("3CX Agent Greeting"))
                    {
                        // Replace matches only the exact default line, so a file edited by an
                        // earlier run keeps its current value.
                        settingsText = settingsText.Replace("ConnectionString,Data Source=(local)\\SQLExpress;Initial Catalog=3CX Agent Greeting;Integrated Security=True", "ConnectionString," + connString);
                    }
                    else
                    {
                        settingsText = settingsText.Replace("ConnectionString,Data Source=(local)\\SQLExpress;Initial Catalog=3CX Agent Greeting;Integrated Security=True", "ConnectionString," + connString + ";Initial Catalog=3CX Agent Greeting");
                    }

                    // Each placeholder is replaced only in its default form, which limits the
                    // rewrite to a fresh settings file.
                    settingsText = settingsText.Replace("WorkingDir,Default", "WorkingDir," + destpath);
                    settingsText = settingsText.Replace("RelayHost,localhost", "RelayHost," + relayHost);
                    settingsText = settingsText.Replace("RelayPort,8800", "RelayPort," + relayPort);

                    // Overwrites the local settings file in place before it is sent.
                    File.WriteAllText(workingDirectory + "\\LanvoLix-AgentGreeting-Settings.txt", settingsText);

                    // The result is overwritten by the package upload that follows and so does not
                    // decide whether the later steps run.
                    uploadstatus = Task.Run(() => rsClient.UploadFile(workingDirectory + "\\LanvoLix-AgentGreeting-Settings.txt", destpath+ "AgentGreeting" + pathType + "LanvoLix-AgentGreeting-Settings.txt", true, true)).Result;

                    if (File.Exists(workingDirectory + "\\" + fileName))
                    {
                        // Whichever package was chosen is stored under the fixed name
                        // AgentGreeting.zip, the name the publish call uses.
                        uploadstatus = Task.Run(() => rsClient.UploadFile(workingDirectory + "\\" + fileName, relayPath + pathType + "AgentGreeting.zip", true, true)).Result;

                        // Publishing, permissions and library uploads run only after this upload
                        // succeeds; the publish result itself is only logged.
                        if (uploadstatus)
                        {
                            //publish   
                            uploadstatus = Task.Run(() => rsClient.GUIInstallerCFDPublish("AgentGreeting.zip")).Result;
                            vtLogger.WriteWarning(string.Format("GUIINstaller GUIInstallerCFDPublish Status: {0}", uploadstatus));

                            //set permissions
                            string promptPath = Task.Run(() => rsClient.GetPromptsPath()).Result;

                            // Appended with a forward slash whatever the server OS.
                            promptPath += "/Callflows/agentgreeting";

                            // Both folders get a recursive 775 mode on any server whose OS string
                            // is not exactly WINDOWS.
                            if (operatingSystem != "WINDOWS")
                            {
                                Task.Run(() => rsClient.SetLinuxFolderPermissions(promptPath, "-R 775 *")).Wait();
                            }


                            if (operatingSystem != "WINDOWS")
                            {
                                Task.Run(() => rsClient.SetLinuxFolderPermissions(destpath + "AgentGreeting", "-R 775 *")).Wait();
                            }

                            //upload files
                            CustomEmbeddedFilesFor3CXProgramFilesBinFolder = new List<CustomEmbeddedFile>
                            {
                            new CustomEmbeddedFile {FileName = "AgentGreetingUtils.dll", DestPath = ""}
                            };

                            #region Publish embedded files

                            string embeddedTmpFile = string.Empty;

                            string filename = string.Empty;
                            // Publish dependency libraries
                            foreach (var embeddedFile in CustomEmbeddedFilesFor3CXProgramFilesBinFolder)
                            {
                                // Source resolves FileName beside the installer executable;
                                // DestPath is not read here.
                                embeddedTmpFile = embeddedFile.Source;
                                filename = Path.GetFileName(embeddedTmpFile);

                                // A missing library is only logged, and the loop goes on to the
                                // next file.
                                if(File.Exists(embeddedTmpFile))
                                {
                                    // The lambda captures variables declared outside the loop, but
                                    // Result waits for the upload before they change, so each
                                    // upload sees its own file.
                                    uploadstatus = Task.Run(() => rsClient.UploadFile(embeddedTmpFile, destpath+ "AgentGreeting"  + pathType + filename, true, true)).Result;
                                    if (!uploadstatus)
                                    {
                                        vtLogger.WriteError(string.Format("GUIINstaller file not uploaded: digits: {0}", embeddedTmpFile));
                                    }
                                }
                                else
                                {
                                    vtLogger.WriteWarning(string.Format("GUIINstaller file not Exists: digits: {0}", embeddedTmpFile));
                                }


                            }
                            #endregion
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                vtLogger.WriteError(string.Format("GUIINstaller  error: {0}", ex));
                vtLogger.WriteError(string.Format("GUIINstaller end: {0}", "CFD Process Failed"));
                // A bare throw keeps the original stack trace for the base installer.
                throw;
            }
        }

        protected override void PreUninstallMethod(Dictionary<string, string> args)
        {
        }
    }
}
