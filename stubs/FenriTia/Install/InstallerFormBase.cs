// Stand-in for FenriTia.Install.UI.InstallerFormBase (the maker's installer window): asks for the
// relay's host and port and the SQL connection string, lists what the installer's definitions
// would install, and on Install runs the installer's steps and shows what they logged.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FenriTia.Install.UI
{
    public class InstallerFormBase : Form
    {
        private readonly FenriTiaInstaller installer;
        private readonly TextBox relayHost = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox relayPort = new TextBox { Dock = DockStyle.Fill, Text = "8800" };
        private readonly TextBox connectionString = new TextBox { Dock = DockStyle.Fill };
        private readonly Button install = new Button { Text = "Install", AutoSize = true };
        private readonly TextBox outcome = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        /// <summary>For the designer only.</summary>
        public InstallerFormBase() : this(null) { }

        public InstallerFormBase(FenriTiaInstaller installer)
        {
            this.installer = installer;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            void Row(string label, Control control, SizeType sizeType = SizeType.AutoSize, float height = 0)
            {
                layout.RowStyles.Add(new RowStyle(sizeType, height));
                layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 3) });
                layout.Controls.Add(control);
            }
            var plan = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            if (installer != null)
            {
                Text = installer.ApplicationName + " installer";
                relayHost.Text = installer.Arguments.TryGetValue("RELAYSERVICEHOST", out var host) ? host : "";
                if (installer.Arguments.TryGetValue("RELAYSERVICEPORT", out var port)) relayPort.Text = port;
                connectionString.Text = installer.Arguments.TryGetValue("CONNECTIONSTRING", out var cs) ? cs : "";
                plan.Items.AddRange(installer.Describe().Select(d => (object)d).ToArray());
                plan.Items.Add("(services, web sites and databases are not installed by this stand-in)");
            }
            Row("Relay host", relayHost);
            Row("Relay port", relayPort);
            Row("Connection string", connectionString);
            Row("Would install", plan, SizeType.Absolute, 110);
            Row("", install);
            Row("Outcome", outcome, SizeType.Percent, 100);
            Controls.Add(layout);
            install.Click += Install_Click;
        }

        private async void Install_Click(object sender, EventArgs e)
        {
            install.Enabled = false;
            var args = new Dictionary<string, string>
            {
                ["RELAYSERVICEHOST"] = relayHost.Text.Trim(),
                ["RELAYSERVICEPORT"] = relayPort.Text.Trim(),
                ["CONNECTIONSTRING"] = connectionString.Text.Trim()
            };
            string logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            var before = Directory.Exists(logs) ? Directory.GetFiles(logs).ToDictionary(f => f, f => new FileInfo(f).Length) : new Dictionary<string, long>();
            outcome.Text = "Installing..." + Environment.NewLine;
            try
            {
                await Task.Run(() => installer.Install(args));
                outcome.AppendText("Install steps finished." + Environment.NewLine);
            }
            catch (Exception ex)
            {
                outcome.AppendText("Install failed: " + ex + Environment.NewLine);
            }
            // What the install steps logged.
            if (Directory.Exists(logs))
                foreach (var file in Directory.GetFiles(logs))
                {
                    before.TryGetValue(file, out long start);
                    using (var stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        stream.Position = Math.Min(start, stream.Length);
                        outcome.AppendText(new StreamReader(stream).ReadToEnd().Replace("\n", Environment.NewLine));
                    }
                }
            install.Enabled = true;
        }
    }
}
