/*
 * Registers the product with a remote license service and keeps the result in a Settings database
 * table. The form's object data source writes each entered field through the shared
 * licensingSettings object. Once that update finishes, the ItemUpdated handler reads the fields
 * back, adds this machine's CPU, disk, MAC and computer name, and sends them to the service. A
 * returned auth key is checked by a license object, and the details of a valid key are written
 * back to the same settings. SqlLib opens a new connection per query, and DialogShow reports every
 * outcome in a popup.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using FenriTia.Common;
using FenriTia.Licensing;
using FenriTia.Licensing.FenriTiaLicenseServiceReference;
using FenriTia.Logging;
using System.Web.UI.WebControls;

namespace FenriTia.Web.Licensing.UI
{
    public partial class WebLicensingControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Application base providing the logger
        /// </summary>
        private static FenriTiaApplicationBase app = new FenriTiaApplicationBase();

        // Create licensingSettings object of the LicensingSettings class
        public static LicensingSettings licensingSettings = new LicensingSettings();

        // License manager used to collect machine details and reach the license service
        private IFenriTiaLicenseManager MyFenriTiaLicenseManager = new FenriTiaLicenseManager();

        /// <summary>
        /// The name is read from app settings on every access, and both the registration handler
        /// and SqlLib resolve their connection through it.
        /// </summary>
        public static string LicensingConnectionStringName
        {
            get { return ConfigurationManager.AppSettings["LicensingConnectionStringName"]; }
        }

        private static FenriTiaLogger Applog
        {
            get { return app.Logger; }
        }

        #region Props
        public string MyProductCode { get; set; }
        public string MyVersionString { get; set; }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Default product code and version string
            MyProductCode = "3CXAGV18";
            // Set on every load, postbacks included, so the values are in place when the update
            // handler runs later in the same request.
            MyVersionString = "V18";
        }

        /// <summary>
        /// Runs after the form view's update has saved the entered fields, so the licensingSettings
        /// reads below return the just-saved values.
        /// </summary>
        protected void fvSettingsReg_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            try
            {
                var connLicensing = new SqlConnection(ConfigurationManager.ConnectionStrings[LicensingConnectionStringName].ConnectionString);
                var lic = new FenriTiaLicense(MyProductCode, MyVersionString, connLicensing);

                var client = MyFenriTiaLicenseManager.GetLicenseKeyServiceClient();

                var clientLic = new LicenseInfo();
                clientLic.VTProd = MyProductCode;
                clientLic.VTVer = MyVersionString;
                clientLic.Key = licensingSettings.Key;
                clientLic.AuthKey = string.Empty; // never send auth key from client
                clientLic.CPU = MyFenriTiaLicenseManager.GetCPU();
                clientLic.HD = MyFenriTiaLicenseManager.GetHardDisk();
                clientLic.MAC = MyFenriTiaLicenseManager.GetMAC();
                clientLic.PC = MyFenriTiaLicenseManager.GetPCName();
                clientLic.CustName = licensingSettings.CustName;
                clientLic.ContactName = licensingSettings.Contact;
                clientLic.Address1 = licensingSettings.Address1;
                clientLic.Address2 = licensingSettings.Address2;
                clientLic.Address3 = licensingSettings.Address3;
                clientLic.City = licensingSettings.City;
                clientLic.State = licensingSettings.State;
                clientLic.ZipCode = licensingSettings.ZipCode;
                clientLic.Country = licensingSettings.Country;
                clientLic.Phone = licensingSettings.Phone;
                clientLic.Email = licensingSettings.Email;
                clientLic.Reseller = licensingSettings.Reseller;
                clientLic.Err = string.Empty;
                // The service answers with a LicenseInfo whose Err text is empty on success.
                var newLic = client.GetData(clientLic);
                // Any non-empty error text takes this branch, and the stored license details are
                // left as they were.
                if (newLic.Err != string.Empty)
                {
                    if (newLic.Err.Contains("License Expired"))
                    {
                        // For an expired license, the returned auth key is still handed to the
                        // license object, but no settings fields are updated here.
                        lic.SetAuthKey(newLic.AuthKey);
                    }
                    DialogShow("The following error occurred when attempting to register: " + newLic.Err, "Error", "Exclaim.png", 350);
                }
                else
                {
                    lic.SetAuthKey(newLic.AuthKey);
                    if (lic.IsValidKey)
                    {
                        // Only a key that passed validation is stored, together with the product,
                        // license count and dates the license object reports. The count becomes
                        // text because every setting is kept as a string.
                        licensingSettings.AuthKey = lic.AuthKey;
                        licensingSettings.Prod3CX = lic.LicenseInfo_TCXProduct;
                        licensingSettings.ProdVT = lic.LicenseInfo_FenriTiaProduct;
                        licensingSettings.Licenses = lic.LicenseInfo_LicensesCount.ToString();
                        licensingSettings.ActiveDate = lic.LicenseInfo_Activation;
                        licensingSettings.ExpireDate = lic.LicenseInfo_Expiration;
                        if (lic.HasValidationMessage)
                        {
                            DialogShow(lic.ValidationMessage, "Success", "Info.png", 250);
                        }
                        DialogShow("Registration Complete", "Success", "Info.png", 250);
                    }
                    else if (lic.HasErrorMessage)
                    {
                        DialogShow("Key did not pass validation: " + lic.ErrorMessage, "Error", "Info.png", 250);
                    }
                    else
                    {
                        DialogShow("Key did not pass validation", "Success", "Info.png", 250);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing connection string or an unreachable service,
                // ends in an error dialog with the full error text.
                DialogShow("Error attempting to register: " + FenriTiaLogger.FullError(ex), "Error", "Error.png", 250);
            }
        }

        // MsgBox-like dialog on websearvisor
        protected void DialogShow(string BodyText, string HeaderText = "", string Icon = "Info.png", int width = 250)
        {
            // Each call overwrites the shared popup's title, width, text and icon and sets it to
            // show on the next render. Updating its panel makes this work during a partial
            // postback as well. Icon names resolve under ~/Images.
            pcMsgBox.HeaderText = HeaderText;
            pcMsgBox.Width = (Unit)width;
            lblMsg.Text = BodyText;
            iIcon.ImageUrl = "~/Images/" + Icon;
            pcMsgBox.ShowOnPageLoad = true;
            upMsgBox.Update();
        }

        #region SQL Library
        /// <summary>
        /// SQL database functions
        /// </summary>
        public class SqlLib
        {
            /// <summary>
            /// Get the current applications connection string
            /// </summary>
            public string GetConnStr()
            {
                // Stays empty when the named connection string can't be found, because the error
                // is logged rather than thrown.
                string Name = string.Empty;
                try
                {
                    Name = ConfigurationManager.ConnectionStrings[LicensingConnectionStringName].ConnectionString;
                }
                catch (Exception Ex)
                {
                    Applog.WriteError(Ex);
                }
                return Name;
            }

            /// <summary>
            /// Gets a new instance of an SQL connection
            /// </summary>
            public SqlConnection GetSqlConnection()
            {
                // A null return makes the caller's Open fail inside the caller's own catch, which
                // logs it.
                SqlConnection conn = null;
                try
                {
                    conn = new SqlConnection(GetConnStr());
                }
                catch (Exception Ex)
                {
                    Applog.WriteError(Ex);
                }
                return conn;
            }

            /// <summary>
            /// Returns the stored text, or an empty string when no row matches, when the value is
            /// NULL (DBNull prints as empty) or when the query fails.
            /// </summary>
            public string GetSetting(string SettingID)
            {
                var cmd = new SqlCommand("SELECT SettingValue FROM Settings WHERE SettingID = @SettingID");
                cmd.Parameters.AddWithValue("@SettingID", SettingID);
                return RunSqlScalar(cmd);
            }

            public void UpdateSetting(string settingID, string settingValue)
            {
                try
                {
                    // Counts non-null values for the ID. A result of "0", or an empty one from a
                    // failed query, leads to an insert; any other count leads to an update.
                    var sqlPre = new SqlCommand("SELECT COUNT(SettingValue) FROM Settings WHERE SettingID = @SettingID");
                    sqlPre.Parameters.AddWithValue("@SettingID", settingID);
                    var result = RunSqlScalar(sqlPre);

                    if ((string.IsNullOrWhiteSpace(result) || result == "0"))
                    {
                        sqlPre.CommandText = "INSERT INTO Settings (SettingID, SettingValue) VALUES (@SettingID, @SettingValue)";
                    }
                    else
                    {
                        sqlPre.CommandText = "UPDATE Settings SET SettingValue = @SettingValue WHERE SettingID = @SettingID";
                    }

                    // The command object is reused, so its parameters are rebuilt for the new
                    // text, which also needs @SettingValue.
                    sqlPre.Parameters.Clear();
                    sqlPre.Parameters.Add("@SettingID", SqlDbType.NVarChar).Value = settingID;
                    // A null value is stored as an empty string, so it reads back as empty.
                    sqlPre.Parameters.AddWithValue("@SettingValue", settingValue ?? "");

                    // RunSqlNonQuery logs its own failures and returns the message instead of
                    // throwing, so a failed write doesn't reach the catch below.
                    RunSqlNonQuery(sqlPre);
                }
                catch (Exception Ex)
                {
                    Applog.WriteError(Ex);
                }
            }

            /// <summary>
            /// Run SQL that returns no result set
            /// </summary>
            public string RunSqlNonQuery(SqlCommand cmd)
            {
                // Empty on success. On failure, it holds the logged exception's message.
                string RetInt = string.Empty;
                try
                {
                    using (var conn = GetSqlConnection())
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        var sr = cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception Ex)
                {
                    Applog.WriteError(Ex);
                    RetInt = Ex.Message.ToString();
                }
                return RetInt;
            }

            /// <summary>
            /// Run SQL and retrieve single result
            /// </summary>
            public string RunSqlScalar(SqlCommand cmd)
            {
                string RetInt = string.Empty;
                try
                {
                    using (var conn = GetSqlConnection())
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        var sr = cmd.ExecuteScalar();
                        // ExecuteScalar gives null when the query returns no rows, which leaves
                        // the empty string.
                        if ((sr != null))
                        {
                            RetInt = sr.ToString();
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Applog.WriteError(Ex);
                }
                return RetInt;
            }
        }
        #endregion
    }
}
