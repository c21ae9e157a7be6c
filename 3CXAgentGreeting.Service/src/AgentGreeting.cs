using System.ServiceProcess;
using System.Threading.Tasks;
using FenriTia.Common;
using FenriTia.Logging;

namespace _3CXAgentGreeting.Service
{
    /// <summary>
    /// The Windows service: it starts ServiceLibrary only when its licence and version check passes.
    /// </summary>
    public class AgentGreeting : ServiceBase
    {
        FenriTiaLogger Applog => appBase.Logger;

        FenriTiaApplicationBase appBase = new FenriTiaApplicationBase();

        ServiceLibrary lib = new ServiceLibrary();

        Task serviceStart;

        public AgentGreeting()
        {
            this.ServiceName = "3CX Agent Greeting";
        }

        protected override void OnStart(string[] args)
        {
            Applog.WriteInfo("Starting 3CX Agent Greeting Service");
            // ServiceLibrary logs why a check did not pass; the service then does nothing more.
            if (!lib.AuthorizeStart())
            {
                Applog.WriteError("AuthorizeStart failed");
                return;
            }

            // Runs on: the hub connections retry until the relay answers.
            serviceStart = lib.ServiceStartAsync();
        }

        protected override void OnStop()
        {
            Applog.WriteInfo("Stopping 3CX Agent Greeting Service");
        }
    }
}
