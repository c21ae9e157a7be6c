/*
 * Installer window that wraps an installer built from the command-line arguments.
 */
using FenriTia.Install.UI;

namespace Installer
{
    public partial class InstallForm : InstallerFormBase
    {
        public InstallForm(string[] args)
            : base(new AgentGreetingInstaller(args))
        {
            InitializeComponent();
        }
    }
}
