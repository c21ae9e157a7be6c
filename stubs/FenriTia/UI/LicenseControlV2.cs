// Stand-in for FenriTia.Licensing.LicenseControlV2 (the maker's licence tab): shows the licence
// fields stored in the program's Settings table, saves them, and registers with the licence
// service, which here always refuses.
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenriTia.Common.Extensions;
using FenriTia.Licensing.FenriTiaLicenseServiceReference;

namespace FenriTia.Licensing
{
    public class LicenseControlV2 : UserControl
    {
        public delegate void ValidationChangedEventHandler(bool validatedValue);

        public event ValidationChangedEventHandler LicenseIsValidChanged;

        // Each field with the Settings row it is stored in.
        private static readonly (string Label, string SettingID)[] Fields =
        {
            ("License key", "Key"), ("Customer", "CustName"), ("Contact", "Contact"), ("Address", "Address1"), ("", "Address2"), ("", "Address3"),
            ("City", "City"), ("State", "State"), ("Zip code", "ZipCode"), ("Country", "Country"), ("Phone", "Phone"), ("Email", "Email"), ("Reseller", "Reseller")
        };
        private readonly TextBox[] boxes = new TextBox[Fields.Length];
        private readonly Label status = new Label { AutoSize = false, Height = 40, ForeColor = Color.DarkRed };

        public LicenseControlV2()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < Fields.Length; i++)
            {
                layout.Controls.Add(new Label { Text = Fields[i].Label, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
                layout.Controls.Add(boxes[i] = new TextBox { Dock = DockStyle.Fill, Name = "tb" + Fields[i].SettingID });
            }
            var register = new Button { Text = "Register", AutoSize = true, Name = "btnRegister" };
            register.Click += (sender, e) => Register();
            layout.Controls.Add(new Label());
            layout.Controls.Add(register);
            status.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label());
            layout.Controls.Add(status);
            Controls.Add(layout);
        }

        public string ConnectionStringName { get; set; }
        public FenriTiaLicense LicenseData { get; set; }
        public string LicenseServerProductID { get; set; }
        public string LicenseServerProductVersion { get; set; }
        public string PbxVersion { get; set; }
        public string SharedConfigFile { get; set; }
        public string SimultaneousCalls { get; set; }

        private SqlConnection Connection() => new SqlConnection(ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (string.IsNullOrEmpty(ConnectionStringName) || DesignMode) return;
            try
            {
                using (var connection = Connection())
                {
                    for (int i = 0; i < Fields.Length; i++)
                        boxes[i].Text = connection.GetLanvoLixApplicationSetting(Fields[i].SettingID);
                    LicenseData = LicenseData ?? new FenriTiaLicense();
                    LicenseData.SetAuthKey(connection.GetLanvoLixApplicationSetting("AuthKey"));
                }
                status.Text = LicenseData.IsValidKey ? "" : "Not licensed: " + LicenseData.ErrorMessage;
            }
            catch (Exception ex)
            {
                status.Text = ex.Message;
            }
        }

        /// <summary>Stores the fields, then asks the licence service for a key; the service refuses.</summary>
        public void Register()
        {
            try
            {
                using (var connection = Connection())
                    for (int i = 0; i < Fields.Length; i++)
                        connection.UpdateLanvoLixApplicationSetting(Fields[i].SettingID, boxes[i].Text);
                var manager = new FenriTiaLicenseManager();
                string Field(string id) => boxes[Array.FindIndex(Fields, f => f.SettingID == id)].Text;
                var answer = manager.GetLicenseKeyServiceClient().GetData(new LicenseInfo
                {
                    VTProd = LicenseServerProductID, VTVer = LicenseServerProductVersion, Key = Field("Key"), AuthKey = string.Empty,
                    CPU = manager.GetCPU(), HD = manager.GetHardDisk(), MAC = manager.GetMAC(), PC = manager.GetPCName(),
                    CustName = Field("CustName"), ContactName = Field("Contact"), Address1 = Field("Address1"), Address2 = Field("Address2"),
                    Address3 = Field("Address3"), City = Field("City"), State = Field("State"), ZipCode = Field("ZipCode"),
                    Country = Field("Country"), Phone = Field("Phone"), Email = Field("Email"), Reseller = Field("Reseller"), Err = string.Empty
                });
                LicenseData?.SetAuthKey(answer.AuthKey);
                status.Text = string.IsNullOrEmpty(answer.Err) ? "Registered" : answer.Err;
            }
            catch (Exception ex)
            {
                status.Text = "Error attempting to register: " + ex.Message;
            }
            LicenseIsValidChanged?.Invoke(LicenseData != null && LicenseData.IsValidKey);
        }
    }
}
