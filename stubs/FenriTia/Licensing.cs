// Stand-in for FenriTia.Licensing (the maker's licensing library). No licence server is reachable
// here and no key is ever valid: every check refuses, and the licence service client answers with
// an error.
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using FenriTia.Common.Extensions;
using FenriTia.Licensing.FenriTiaLicenseServiceReference;

namespace FenriTia.Licensing
{
    public interface IFenriTiaLicenseManager
    {
        bool AuthorizeStart(string productId, string productVersion, SqlConnection connection, out string message);
        DecryptedLicense DecryptLicense(string authKey);
        LicenseKeyServiceClient GetLicenseKeyServiceClient();
        string GetCPU();
        string GetHardDisk();
        string GetMAC();
        string GetPCName();
    }

    public class FenriTiaLicenseManager : IFenriTiaLicenseManager
    {
        public const string NoLicenceServer = "No licence server can be reached, so no licence key can be validated.";

        /// <summary>Always refuses: there is no licence server to validate a key against.</summary>
        public bool AuthorizeStart(string productId, string productVersion, SqlConnection connection, out string message)
        {
            message = $"{productId} {productVersion}: {NoLicenceServer}";
            return false;
        }

        /// <summary>No key can be decrypted here: the licence comes back with no dates.</summary>
        public DecryptedLicense DecryptLicense(string authKey) => new DecryptedLicense();

        public LicenseKeyServiceClient GetLicenseKeyServiceClient() => new LicenseKeyServiceClient();

        public string GetCPU()
        {
            try
            {
                var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"));
                if (line != null) return line.Substring(line.IndexOf(':') + 1).Trim();
            }
            catch (Exception) { }
            return Environment.ProcessorCount + " processors";
        }

        public string GetHardDisk()
        {
            var root = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
            return root.Name + " " + root.TotalSize;
        }

        public string GetMAC()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
            return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
        }

        public string GetPCName() => Environment.MachineName;
    }

    /// <summary>The fields of a decrypted licence key.</summary>
    public class DecryptedLicense
    {
        public string LicExp { get; set; }
    }

    /// <summary>Declared by the programs that keep the licence checked over time.</summary>
    public class LicenseClock
    {
    }

    /// <summary>A product's licence as stored in the Settings table; never valid here.</summary>
    public class FenriTiaLicense
    {
        public FenriTiaLicense()
        {
            ErrorMessage = "EmptyAuthKey";
        }

        public FenriTiaLicense(string productId, string productVersion, SqlConnection connection) : this()
        {
            LicenseServerProductID = productId;
            LicenseServerProductVersion = productVersion;
            using (connection)
            {
                LicenseKey = connection.GetLanvoLixApplicationSetting("Key");
                AuthKey = connection.GetLanvoLixApplicationSetting("AuthKey");
                CustomerName = connection.GetLanvoLixApplicationSetting("CustName");
                ContactName = connection.GetLanvoLixApplicationSetting("Contact");
                Address1 = connection.GetLanvoLixApplicationSetting("Address1");
                Address2 = connection.GetLanvoLixApplicationSetting("Address2");
                Address3 = connection.GetLanvoLixApplicationSetting("Address3");
                City = connection.GetLanvoLixApplicationSetting("City");
                State = connection.GetLanvoLixApplicationSetting("State");
                ZipCode = connection.GetLanvoLixApplicationSetting("ZipCode");
                Country = connection.GetLanvoLixApplicationSetting("Country");
                Phone = connection.GetLanvoLixApplicationSetting("Phone");
                Email = connection.GetLanvoLixApplicationSetting("Email");
                Reseller = connection.GetLanvoLixApplicationSetting("Reseller");
            }
            SetAuthKey(AuthKey);
        }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string ContactName { get; set; }
        public string Country { get; set; }
        public string CustomerName { get; set; }
        public DateTime? DisabledDate { get; set; }
        public string Email { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsDirty { get; set; }
        public bool? IsExpired { get; set; }
        public string LicenseInfo_Activation { get; set; }
        public string LicenseInfo_Expiration { get; set; }
        public string LicenseInfo_LicenseKey { get; set; }
        public int LicenseInfo_LicensesCount { get; set; }
        public string LicenseInfo_SimultaneousCalls { get; set; }
        public string LicenseInfo_TCXProduct { get; set; }
        public string LicenseInfo_FenriTiaProduct { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseServerProductID { get; set; }
        public string LicenseServerProductVersion { get; set; }
        public DateTime? NextCheckDate { get; set; }
        public string Phone { get; set; }
        public string Reseller { get; set; }
        public string State { get; set; }
        public string ValidationMessage { get; set; }
        public string ZipCode { get; set; }
        public string AuthKey { get; private set; }

        /// <summary>No key is valid here.</summary>
        public bool IsValidKey => false;
        public bool HasErrorMessage => !string.IsNullOrEmpty(ErrorMessage);
        public bool HasValidationMessage => !string.IsNullOrEmpty(ValidationMessage);

        /// <summary>Takes a key to validate; none passes, so the licence stays invalid.</summary>
        public void SetAuthKey(string authKey)
        {
            AuthKey = authKey;
            ErrorMessage = string.IsNullOrEmpty(authKey) ? "EmptyAuthKey" : "InvalidAuthKey: " + FenriTiaLicenseManager.NoLicenceServer;
        }
    }
}

namespace FenriTia.Licensing.FenriTiaLicenseServiceReference
{
    /// <summary>The registration record sent to and returned by the licence service.</summary>
    public class LicenseInfo
    {
        public string VTProd { get; set; }
        public string VTVer { get; set; }
        public string Key { get; set; }
        public string AuthKey { get; set; }
        public string CPU { get; set; }
        public string HD { get; set; }
        public string MAC { get; set; }
        public string PC { get; set; }
        public string CustName { get; set; }
        public string ContactName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Reseller { get; set; }
        public string Err { get; set; }
    }

    /// <summary>Stand-in for the licence service: it always refuses.</summary>
    public class LicenseKeyServiceClient
    {
        public LicenseInfo GetData(LicenseInfo request)
        {
            return new LicenseInfo
            {
                VTProd = request.VTProd,
                VTVer = request.VTVer,
                Key = request.Key,
                AuthKey = string.Empty,
                Err = "Registration refused: " + FenriTia.Licensing.FenriTiaLicenseManager.NoLicenceServer
            };
        }
    }
}
