/*
 * Checks that ServiceLibrary.AuthorizeStart refuses to start without a licence and logs the
 * refusal.
 */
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
            string log = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logs", "3CX Agent Greetings Library.log");
            // The log's length before the call marks where new text begins, so only what
            // AuthorizeStart writes is searched; a missing log counts as length zero.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;

            Assert.False(library.AuthorizeStart());

            string written = File.ReadAllText(log).Substring((int)before);
            Assert.Contains("Did not pass license key verification", written);
        }
    }
}
