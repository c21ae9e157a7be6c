// Stand-in for LanvoLix.AdvancedUtils (the maker's library): the multi-tenant helper and the
// local phone-system version check.
using System.Configuration;

namespace LanvoLix.AdvancedUtils
{
    public interface IApplicationMultiTenantHelper
    {
        bool IsMultitenantInstallation { get; }
        string MyTenantName { get; }
    }

    /// <summary>A multi-tenant installation only when the program's config names its tenant (appSettings "TenantName").</summary>
    public class ApplicationMultiTenantHelper : IApplicationMultiTenantHelper
    {
        public string MyTenantName => ConfigurationManager.AppSettings["TenantName"] ?? string.Empty;

        public bool IsMultitenantInstallation => !string.IsNullOrWhiteSpace(MyTenantName);
    }

    public static class VersionUtils
    {
        /// <summary>
        /// Checks the version of a phone system installed on this machine. None is installed here,
        /// so no version matches.
        /// </summary>
        public static bool Validate3CXVersion(string pbxVersion) => false;
    }
}
