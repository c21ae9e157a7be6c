/*
 * Static settings facade that reads values from two sources: the application config's AppSettings
 * for relay-service connection details, and a SQL Settings table for the customer and licence
 * properties. Each database-backed property passes its own name to GetSetting or UpdateSetting
 * through CallerMemberName, so the property name becomes the SettingID row key, and renaming a
 * property changes which row it reads and writes. Every database read or write opens its own
 * connection from the BargeInConnectionString entry. Failures are logged through the application
 * logger and swallowed, and a failed read returns an empty string.
 */
namespace BargeIn.Data
{
    using System;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;

    using FenriTia.Common;
    using RelayServices.Shared;
    using FenriTia.Common.Utils;
    using FenriTia.Logging;


    public class MySettings
    {
        /// <summary>
        /// Used here only to reach its Logger through AppLog.
        /// </summary>
        private static FenriTiaApplicationBase app = new FenriTiaApplicationBase();

        /// <summary>
        /// Builds a new Client on every access from the four config values, so config changes are
        /// seen on the next get. RelayServicesPort must hold an integer: the port getter returns an
        /// empty string when the key is absent, and Convert.ToInt32 throws on that here, even
        /// though the config getters themselves never throw.
        /// </summary>
        public static Client rsClient
        {
            get
            {
                return new Client(RelayServicesProtocol, RelayServicesDnsName, Convert.ToInt32(RelayServicesPort), ApiVersion);
            }
        }

        public static string RelayServicesProtocol
        {
            get
            {
                string value = string.Empty;
                try
                {
                    // Checking AllKeys first keeps a missing key as an empty string instead of the
                    // indexer's null. Any exception from the configuration system also leaves the
                    // empty default, and ApiVersion and RelayServicesDnsName follow the same
                    // pattern.
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesProtocol"))
                        value = System.Configuration.ConfigurationManager.AppSettings["RelayServicesProtocol"];
                }
                catch (Exception) { }
                return value;
            }
        }

        public static string ApiVersion
        {
            get
            {
                string value = string.Empty;
                try
                {
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Any(k => k == "ApiVersion"))
                        value = System.Configuration.ConfigurationManager.AppSettings["ApiVersion"];
                }
                catch (Exception) { }
                return value;
            }
        }

        public static string RelayServicesDnsName
        {
            get
            {
                string value = string.Empty;
                try
                {
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesDnsName"))
                        value = System.Configuration.ConfigurationManager.AppSettings["RelayServicesDnsName"];
                }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Unlike the other getters, this one has no try block. A missing connection-string entry
        /// makes the ToString call throw, and inside GetSetting and UpdateSetting that exception is
        /// caught and logged.
        /// </summary>
        public static string ConnectionString => System.Configuration.ConfigurationManager.ConnectionStrings["BargeInConnectionString"].ToString();

        /// <summary>
        /// From here on, each property maps to the Settings row whose SettingID equals the property
        /// name. For example, reading City runs the query with SettingID = "City", and assigning
        /// City inserts or updates that same row.
        /// </summary>
        public static string Key
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string CustName
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Contact
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Address1
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Address2
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Address3
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string City
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string State
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string ZipCode
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Country
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Phone
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Email
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Reseller
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string AuthKey
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        /// <summary>
        /// The value is stored as text. The getter hands the stored string, which may be empty, to
        /// SharedUtils.ParseInt32, and the setter writes the decimal text, so assigning 25 stores
        /// "25".
        /// </summary>
        public static int Licenses
        {
            get
            {
                return SharedUtils.ParseInt32(GetSetting());
            }
            set
            {
                UpdateSetting(value.ToString());
            }
        }

        public static string ProdVT
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string Prod3CX
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string ActiveDate
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        public static string ExpireDate
        {
            get
            {
                return GetSetting();
            }
            set
            {
                UpdateSetting(value);
            }
        }

        /// <summary>
        /// A missing key passes an empty string to ParseBoolean with ParseBooleanDefault.True. If
        /// anything in the block throws, the result stays at its initial false.
        /// </summary>
        public static bool UseCoreRelay
        {
            get
            {
                bool useCoreRelay = false;
                try
                {
                    string value = string.Empty;
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Any(k => k == "UseCoreRelay"))
                        value = System.Configuration.ConfigurationManager.AppSettings["UseCoreRelay"];
                    useCoreRelay = SharedUtils.ParseBoolean(value, ParseBooleanDefault.True);
                }
                catch (Exception) { }
                return useCoreRelay;
            }
        }

        /// <summary>
        /// Returned as raw text and converted to an int only in rsClient.
        /// </summary>
        public static string RelayServicesPort
        {
            get
            {
                string value = string.Empty;
                try
                {
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesPort"))
                        value = System.Configuration.ConfigurationManager.AppSettings["RelayServicesPort"];
                }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Shared by GetSetting and UpdateSetting to record swallowed database errors.
        /// </summary>
        private static FenriTiaLogger AppLog => app.Logger;

        /// <summary>
        /// The compiler fills settingId with the calling member's name, which for a property
        /// accessor is the property name, such as "Email". The caller passes nothing.
        /// </summary>
        private static string GetSetting([CallerMemberName] string settingId = "")
        {
            string settingValue = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(ConnectionString))
                {
                    // The SettingID is sent as a parameter rather than concatenated into the SQL
                    // text.
                    using (SqlCommand cmd = new SqlCommand("SELECT SettingValue FROM Settings WHERE SettingID = @SettingID", cn))
                    {
                        cmd.Parameters.Add("@SettingID", System.Data.SqlDbType.NVarChar).Value = settingId;
                        cn.Open();
                        // ExecuteScalar returns the first column of the first row, or null when no
                        // row matches. A SQL NULL comes back as DBNull, whose ToString gives an
                        // empty string, so a missing row and a NULL value both read as "".
                        object scalar = cmd.ExecuteScalar();
                        if (scalar != null)
                            settingValue = scalar.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with an empty message, and the caller receives the empty
                // default, which looks the same as an empty stored value.
                AppLog.WriteError(ex, "");
            }
            return settingValue;
        }

        /// <summary>
        /// Counts the matching rows first, then reuses the same open connection and command to run
        /// either an INSERT or an UPDATE. settingValue comes first so that settingId can be an
        /// optional CallerMemberName parameter.
        /// </summary>
        private static void UpdateSetting(string settingValue, [CallerMemberName] string settingId = "")
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT COUNT(SettingValue) FROM Settings WHERE SettingID = @SettingID", cn))
                    {
                        cmd.Parameters.Add("@SettingID", System.Data.SqlDbType.NVarChar).Value = settingId;
                        cn.Open();
                        string exists = string.Empty;
                        // COUNT returns a number, so exists normally holds text like "0" or "1".
                        object scalar = cmd.ExecuteScalar();
                        if (scalar != null) exists = scalar.ToString();

                        // Clearing the parameters lets the command be reused with new text.
                        // Without this, @SettingID would be declared twice on the second
                        // statement.
                        cmd.Parameters.Clear();
                        // Chooses INSERT when the count is "0" or no scalar came back. For
                        // example, the first assignment of Phone sees "0" and inserts, and later
                        // assignments see "1" and update.
                        if ((scalar != null && exists == "0") || exists == string.Empty)
                        {
                            cmd.CommandText = "INSERT INTO Settings (SettingID, SettingValue) VALUES (@SettingID, @SettingValue)";
                            cmd.Parameters.Add("@SettingID", System.Data.SqlDbType.NVarChar).Value = settingId;
                            cmd.Parameters.Add("@SettingValue", System.Data.SqlDbType.NVarChar).Value = settingValue;
                        }
                        else
                        {
                            cmd.CommandText = "UPDATE Settings SET SettingValue = @SettingValue WHERE SettingID = @SettingID";
                            cmd.Parameters.Add("@SettingID", System.Data.SqlDbType.NVarChar).Value = settingId;
                            cmd.Parameters.Add("@SettingValue", System.Data.SqlDbType.NVarChar).Value = settingValue;
                        }
                        // Runs whichever statement the branch above set up, using the fresh
                        // parameters.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The setter raises no exception, so a failed write is visible only in the log,
                // and the next read still returns the old value or "".
                AppLog.WriteError(ex, "");
            }
        }
    }
}
