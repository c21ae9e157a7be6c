/*
 * Process-wide static settings that HubBase reads when building each hub URL; assign them before
 * creating any connection.
 */
namespace RelayServices.Shared
{
    public static class RelaySettings
    {
        public static int RelayPort { get; set; }
        public static string RelayDnsName { get; set; }
        public static string RelayProtocol { get; set; }
        public static string ApiVersion { get; set; }
    }
}
