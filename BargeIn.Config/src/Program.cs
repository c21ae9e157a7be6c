using System;
using System.Windows.Forms;
using LanvoLix.AdvancedUtils;

namespace BargeIn.Config
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new SettingsForm(new ApplicationMultiTenantHelper()));
        }
    }
}
