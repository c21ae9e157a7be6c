// Stand-in for FenriTia.Common.UI (the maker's WinForms controls): the about box, the update
// check, the service controller and the loading splash screen.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace FenriTia.Common.UI
{
    public enum UpdateControlOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>Shows the running program's product, version and copyright.</summary>
    public class AboutFenriTia : UserControl
    {
        public AboutFenriTia()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";
            var text = new Label
            {
                AutoSize = true, Location = new Point(20, 20), Font = new Font(FontFamily.GenericSansSerif, 10),
                Text = $"{Application.ProductName}{Environment.NewLine}Version {Application.ProductVersion}{Environment.NewLine}{copyright}"
            };
            Controls.Add(text);
        }
    }

    /// <summary>Would compare the installed version with the published one; no update server is reachable here.</summary>
    public class CheckForUpdates : UserControl
    {
        private readonly Label status = new Label { AutoSize = true, Location = new Point(3, 3) };

        public CheckForUpdates()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Controls.Add(status);
            ProductCode = "";
        }

        public UpdateControlOrientation Orientation { get; set; }

        private string productCode;
        public string ProductCode
        {
            get => productCode;
            set
            {
                productCode = value;
                status.Text = $"{value}: no update server is reachable.";
            }
        }
    }

    /// <summary>
    /// Shows a service's name and restarts it. A service here runs under mono-service from the
    /// program's own folder (the README's start command); it is stopped and started again with the
    /// same command line.
    /// </summary>
    public class FenriTiaServiceController : UserControl
    {
        private readonly Label name = new Label { AutoSize = true, Location = new Point(4, 5) };

        public FenriTiaServiceController()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            var restart = new Button { Text = "Restart", Dock = DockStyle.Right, Width = 70 };
            restart.Click += (sender, e) => RestartService();
            Controls.Add(name);
            Controls.Add(restart);
        }

        public string ServiceName { get => name.Text.Replace("Service: ", ""); set => name.Text = "Service: " + value; }

        public void RestartService()
        {
            string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd('/');
            foreach (var dir in Directory.GetDirectories("/proc").Where(d => int.TryParse(Path.GetFileName(d), out _)))
            {
                try
                {
                    var args = File.ReadAllText(Path.Combine(dir, "cmdline")).Split('\0').Where(a => a != "").ToArray();
                    if (!args.Any(a => a.EndsWith("mono-service.exe")) || Path.GetFullPath(ReadLink(Path.Combine(dir, "cwd"))).TrimEnd('/') != folder)
                        continue;
                    // TERM lets mono-service stop the service and remove its lock file.
                    Process.Start("kill", Path.GetFileName(dir)).WaitForExit();
                    for (int i = 0; i < 100 && Directory.Exists(dir); i++) Thread.Sleep(100);
                    var restart = new ProcessStartInfo("mono", string.Join(" ", args.Skip(1).Select(a => "\"" + a + "\""))) { WorkingDirectory = folder, UseShellExecute = false };
                    restart.EnvironmentVariables["MONO_IOMAP"] = "all";
                    Process.Start(restart);
                    MessageBox.Show($"{ServiceName} was restarted.", ServiceName);
                    return;
                }
                catch (Exception)
                {
                    // A process that ended or can't be read is not the service.
                }
            }
            MessageBox.Show($"{ServiceName} is not running from this folder, so it can't be restarted here. Start it with its start command.", ServiceName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "readlink")]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string ReadLink(string link)
        {
            var buffer = new byte[4096];
            int length = readlink(link, buffer, buffer.Length);
            return length <= 0 ? "" : System.Text.Encoding.UTF8.GetString(buffer, 0, length);
        }
    }

    /// <summary>The splash screen shown while a program loads.</summary>
    public class LoadingApplicationSplashScreen : Form
    {
        public LoadingApplicationSplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Size = new Size(300, 80);
            Controls.Add(new Label { Text = "Loading " + Application.ProductName + "...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
