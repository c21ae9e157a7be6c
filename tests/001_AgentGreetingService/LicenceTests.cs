using System.IO;
using _3CXAgentGreeting.Service;
using Xunit;

namespace Backend.Tests.AgentGreetingService
{
    public class LicenceTests
    {
        [Fact]
        public void AuthorizeStart_RefusesWithoutALicence()
        {
            var library = new ServiceLibrary();

            Assert.False(library.AuthorizeStart());

            string log = File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logs", "3CX Agent Greetings Library.log"));
            Assert.Contains("Did not pass license key verification", log);
        }
    }
}
