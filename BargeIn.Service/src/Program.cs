using System.ServiceProcess;

namespace BargeIn.Service
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // This process hosts a single service.
            ServiceBase[] ServicesToRun = new ServiceBase[]
            {
                new RecordingBeep()                

            };

            // Blocks until the service control manager stops every listed service.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
