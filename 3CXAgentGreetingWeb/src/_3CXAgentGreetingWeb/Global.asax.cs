/*
 * At startup, builds the shared relay services client from settings. It then caches the queue
 * list, the prompts folder and the server's operating system in static fields that every request
 * reads. From these it derives the folder for agent greeting files and the path separator. Each
 * relay call blocks until it answers, so startup waits on the relay, and an error from any call
 * propagates out of Application_Start.
 */
using System;
using _3CXAgentGreeting.Shared;
using LanvoLix.AdvancedUtils;
using FenriTia.Licensing;
using FenriTia.Logging;
using System.Threading.Tasks;
using System.Collections.Generic;
using RelayServices.Data.TcxClones;
using RelayServices.Shared;

namespace _3CXAgentGreetingWeb
{
    public class Global : System.Web.HttpApplication
    {
        public static FenriTiaLogger AppLog = new FenriTiaLogger("3CX AgentGreeting Web", true);
        public static readonly IApplicationMultiTenantHelper MyApplicationMultiTenantHelper = new ApplicationMultiTenantHelper();

        /// <summary>
        /// These lines are required for 
        /// FenriTia Global Licensing.
        /// </summary>
        private LicenseClock MyLicenseClock;

        public static RelayServices.Shared.Client rsClient { get; set; }

        public static List<Queue> Queues;

        public static string DestinationPath;
        public static string OperatingSystem;

        public static string PromptsPath;
        public static string PathType;

        protected void Application_Start()
        {
            rsClient = new RelayServices.Shared.Client(MySettings.RelayServicesProtocol, MySettings.RelayServicesDnsName, Convert.ToInt32(MySettings.RelayServicesPort), MySettings.ApiVersion);
            // Task.Run runs the async call on a pool thread, and Result waits for it
            // synchronously.
            Queues = Task.Run(async () => await rsClient.GetQueues(1)).Result;
            PromptsPath = Task.Run(async () => await rsClient.GetPromptsPath()).Result;
            OperatingSystem = Task.Run(async () => await rsClient.GetServerOperatingSystem()).Result;

            // Only the exact string "WINDOWS" selects backslashes; any other value, null included,
            // selects forward slashes. PromptsPath is joined without a separator, so it must
            // already end in one: "/var/prompts/" gives "/var/prompts/Callflows/agentgreeting/".
            if (OperatingSystem == "WINDOWS")
            {
                PathType = "\\";
                DestinationPath = PromptsPath + "Callflows\\agentgreeting\\";
            }
            else
            {
                PathType = "/";
                DestinationPath = PromptsPath + "Callflows/agentgreeting/";
            }
        }

        protected void Application_End()
        {
        }
    }

}
