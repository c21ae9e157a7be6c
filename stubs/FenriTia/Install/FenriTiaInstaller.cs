// Stand-in for FenriTia.Install (the maker's installer framework). It installs Windows services,
// web sites and databases, which are not rebuilt here: this plain stand-in keeps the definitions a
// product's installer sets, lists what they would install, and runs the product's own install
// steps (PreInstallMethod, then PostInstallMethod).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FenriTia.Install
{
    public abstract class FenriTiaInstaller
    {
        /// <param name="args">command-line arguments; NAME=value ones fill Arguments</param>
        protected FenriTiaInstaller(string[] args)
        {
            Arguments = (args ?? new string[0]).Where(a => a.Contains("="))
                .Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1]);
        }

        /// <summary>The NAME=value command-line arguments, such as RELAYSERVICEHOST.</summary>
        public Dictionary<string, string> Arguments { get; }

        public abstract string ApplicationName { get; }
        public abstract Type InstallerType { get; }

        public List<WindowsServiceInstallDefinition> WindowsServiceDefinitions { get; set; } = new List<WindowsServiceInstallDefinition>();
        public List<WebsiteInstallDefinition> WebsiteInstallDefinitions { get; set; } = new List<WebsiteInstallDefinition>();
        public List<DatabaseInstallDefinition> DatabaseInstallDefinitions { get; set; } = new List<DatabaseInstallDefinition>();
        public bool CreateEventSources { get; set; }
        public bool ShowRunAppOnComplete { get; set; }
        public bool Require3cxRelayServicesAzure { get; set; }
        public bool Require3cxRelayServicesDirect { get; set; }
        public bool RequireLanvoLixCloudAccount { get; set; }
        public bool InstallWindowsFeatureIIS { get; set; }
        public string MinRelayVersion { get; set; }

        protected virtual void PreInstallMethod(Dictionary<string, string> args) { }
        protected virtual void PostInstallMethod(Dictionary<string, string> args) { }
        protected virtual void PreUninstallMethod(Dictionary<string, string> args) { }
        protected virtual void PostUninstallMethod(Dictionary<string, string> args) { }

        /// <summary>Runs the product's install steps with the installer's values (RELAYSERVICEHOST, RELAYSERVICEPORT, CONNECTIONSTRING).</summary>
        public void Install(Dictionary<string, string> args)
        {
            PreInstallMethod(args);
            PostInstallMethod(args);
        }

        /// <summary>What the definitions would install on a Windows machine.</summary>
        public IEnumerable<string> Describe()
        {
            foreach (var s in WindowsServiceDefinitions.Where(d => d.InstallWindowsService))
                yield return $"Windows service '{s.WindowsServiceName}': {s.WindowsServiceExeFileName} from {s.InstallPackageName}";
            foreach (var w in WebsiteInstallDefinitions.Where(d => d.InstallWebSite))
                yield return $"Web site on port {w.WebsitePort} from {w.InstallPackageName}";
            foreach (var d in DatabaseInstallDefinitions.Where(d => d.InstallDatabase))
                yield return $"Database '{d.DatabaseName}' from {d.InstallPackageName}";
            if (MinRelayVersion != null)
                yield return $"Requires the relay {MinRelayVersion} or later";
        }
    }

    public class WindowsServiceInstallDefinition
    {
        public WindowsServiceInstallDefinition(FenriTiaInstaller installer) { Installer = installer; }
        public FenriTiaInstaller Installer { get; }
        public bool InstallWindowsService { get; set; }
        public string InstallPackageName { get; set; }
        public string WindowsServiceName { get; set; }
        public string WindowsServiceDescription { get; set; }
        public string WindowsServiceExeFileName { get; set; }
        public string WindowsServiceDestinationFolder { get; set; }
        public bool UseDelayedStart { get; set; }
        public bool UpdateAppConfigConnectionString { get; set; }
    }

    public class WebsiteInstallDefinition
    {
        public WebsiteInstallDefinition(FenriTiaInstaller installer) { Installer = installer; }
        public FenriTiaInstaller Installer { get; }
        public bool CreateWebRootFolder { get; set; }
        public bool InstallWebSite { get; set; }
        public int WebsitePort { get; set; }
        public string InstallPackageName { get; set; }
        public bool UpdateWebConfigConnectionString { get; set; }
        public string WebShortcutIconFile { get; set; }
        public bool CreateWebDesktopShortcut { get; set; }
    }

    public class DatabaseInstallDefinition
    {
        public DatabaseInstallDefinition(FenriTiaInstaller installer) { Installer = installer; }
        public FenriTiaInstaller Installer { get; }
        public bool InstallDatabase { get; set; }
        public string InstallPackageName { get; set; }
        public string DatabaseName { get; set; }
    }

    /// <summary>A file shipped with the installer that an install step uploads.</summary>
    public class CustomEmbeddedFile
    {
        public string FileName { get; set; }
        public string DestPath { get; set; }

        /// <summary>The local path of the file: beside the installer.</summary>
        public string Source => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
    }
}
