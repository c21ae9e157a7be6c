/*
 * Supplies the greeting add-on's configuration from two sources: the application config file and a
 * settings table reached through the configured connection string. Config-file properties re-read
 * their key on every access, and the optional ones fall back to false or an empty string when the
 * key is absent or reading throws. The greeting properties send every read and write through
 * GetSetting and UpdateSetting, which take the calling property's name as the setting ID and open
 * a fresh SQL connection per access. ProjectConstants holds fixed product values and names the
 * same connection string key that MySettings reads by literal.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using FenriTia.Common;
using FenriTia.Common.Extensions;
using FenriTia.Common.Utils;

namespace _3CXAgentGreeting.Shared
{
    public static class MySettings
    {
		/// <summary>
		/// Shared instance whose Logger backs Applog, which the database helpers below use to
		/// record failures.
		/// </summary>
		public static FenriTiaApplicationBase app = new FenriTiaApplicationBase();

		/// <summary>
		/// The ConnectionStrings indexer returns null for an unknown name, so a missing entry makes
		/// ToString throw a NullReferenceException here and in every database-backed property.
		/// </summary>
		public static string ConnectionString => ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ToString();

        public static bool Debug
		{
			get
			{
                // Unlike the optional settings below, this has no key check or catch: a missing
                // "Debug" key yields null, and the ToString call throws.
                return SharedUtils.ParseBoolean(ConfigurationManager.AppSettings["Debug"].ToString());
            }
		}

        public static bool UseCoreRelay
        {
            get
            {
				var returnvalue = false;
				try
				{
					string res = string.Empty;
                    // When the key is absent, res stays empty and is still handed to ParseBoolean;
                    // any exception, from the lookup or the parse, leaves the result false.
                    if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "UseCoreRelay"))
                    {
						res = ConfigurationManager.AppSettings["UseCoreRelay"];
					}
                    returnvalue = SharedUtils.ParseBoolean(res);
                }
				catch (Exception ex) { }
                return returnvalue;
            }
        }

		public static string RelayServicesPort
		{
			get
			{
				// This returns an empty string when the key is absent, as do the three settings below.
				var returnvalue = string.Empty;
				try
				{
					if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesPort"))
					{
						returnvalue = ConfigurationManager.AppSettings["RelayServicesPort"];
					}
				}
				catch (Exception ex) { }
				return returnvalue;
			}
		}

        public static string RelayServicesDnsName
        {
            get
            {
				var returnvalue = string.Empty;
				try
				{
					if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesDnsName"))
					{
                        returnvalue = ConfigurationManager.AppSettings["RelayServicesDnsName"];
					}
                }
				catch (Exception ex) { }
                return returnvalue;
            }
        }

		public static string RelayServicesProtocol
		{
			get
			{
				var returnvalue = string.Empty;
				try
				{
					if(ConfigurationManager.AppSettings.AllKeys.Any(k => k == "RelayServicesProtocol"))
					{
                        returnvalue = ConfigurationManager.AppSettings["RelayServicesProtocol"];
					}
                }
				catch (Exception ex) { }
				return returnvalue;
			}
		}

        public static string ApiVersion
        {
            get
            {
				var returnvalue = string.Empty;
				try
				{
					if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "ApiVersion"))
					{
						returnvalue = ConfigurationManager.AppSettings["ApiVersion"];
					}
                }
				catch (Exception ex) { }
                return returnvalue;
            }
        }

        public static FenriTia.Logging.FenriTiaLogger Applog { get { return app.Logger; } }

        #region Greeting system settings

        /// <summary>
        /// CallerMemberName fills SettingID with the calling member's name, so reading City passes
        /// "City". The value is returned inside the using block, so the connection is disposed
        /// after the lookup completes. On any exception the error is logged and an empty string
        /// comes back, which callers cannot tell apart from a stored empty value.
        /// </summary>
        internal static string GetSetting([CallerMemberName] string SettingID = "")
        {
            string returnvalue = string.Empty;
            try
            {
                using (SqlConnection myConnection = new SqlConnection(ConnectionString))
                {
                    return myConnection.GetLanvoLixApplicationSetting(SettingID);
                }
            }
            catch (System.Exception ex) { Applog.WriteError(ex); }
            return returnvalue;
        }

        /// <summary>
        /// Takes its setting ID from the caller the same way as GetSetting. Exceptions are logged
        /// and swallowed, so a failed write gives the setter's caller no signal.
        /// </summary>
        static void UpdateSetting(string SettingValue, [CallerMemberName] string SettingID = "")
        {
            try
            {
                using (SqlConnection myConnection = new SqlConnection(ConnectionString))
                {
                    myConnection.UpdateLanvoLixApplicationSetting(SettingID, SettingValue);
                }
            }
            catch (System.Exception ex) { Applog.WriteError(ex); }
        }

        /// <summary>
        /// The property name is the database setting ID, so renaming any of these properties
        /// changes which row is read and written. Every get or set opens its own connection.
        /// </summary>
        public static string GradientTopColor { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string GradientBottomColor { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string LogoName { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string DropdownLogo { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string GridBackgroundColor { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string HeaderName { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string City { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string PromptPath { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string AuthKey { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string ContactName { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string Country { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string CustName { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string Email { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string Key { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string Phone { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string Reseller { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string State { get { return GetSetting(); } set { UpdateSetting(value); } }
        public static string ZipCode { get { return GetSetting(); } set { UpdateSetting(value); } }
        #endregion
    }

    /// <summary>
    /// Fixed product values; only ConnectionString reads configuration at run time.
    /// </summary>
    public class ProjectConstants
    {
        public static string ConnectionString
        {
            get
            {
                // Reads the same entry as MySettings.ConnectionString but through the
                // ConnectionString property; a missing entry likewise throws a
                // NullReferenceException.
                return ConfigurationManager.ConnectionStrings[ProjectConstants.CONNECTIONSTRING].ConnectionString;
            }
        }

        public const string ProductName = "3CX Agent Greeting";

        //THIS CONSTANT MUST MATCH YOUR CONNECTION STRING DEFINITION. SEE YOUR APP.CONFIG DEFAULT SETTINGS IN PROJECT (Properties - Settings)
        public const string CONNECTIONSTRING = "AgentGreetingConnectionString";

        public const int ProductBaseWebPort = 7800;

        public const string PBX = "18.0"; //3CX version this add-on is compatible with

        // bump this if you need this add-on added again, for any reason such as change of IP address or web port settings
        public const string ProductCode = "3CXAGV18";

        /// <summary>
        /// Distinct from ProductCode above, which carries its own rule for when it must change.
        /// </summary>
        public const string ProductVersion = "V18";
    }
}
