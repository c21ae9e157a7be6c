using System;
using System.Collections.Generic;
using System.Linq;
using _3CXAgentGreeting.Service;
using Newtonsoft.Json.Linq;
using RelayServices.Data.TcxClones;
using Xunit;

namespace Backend.Tests.AgentGreetingService
{
    /// <summary>One ServiceLibrary, started behind the licence check as OnStart would start it.</summary>
    public class GreetingFixture
    {
        public GreetingFixture()
        {
            StandIns.StartSql();
            StandIns.StartRelay();
            new ServiceLibrary().ServiceStartAsync().Wait();
        }
    }

    public class GreetingTests : IClassFixture<GreetingFixture>
    {
        /// <summary>
        /// A per-test call id from the clock: ticks modulo 1000000 plus 20000 gives 20000 to
        /// 1019999, e.g. ticks ending in 345678 give 365678; xUnit builds a new instance for every
        /// test, so each test filters the relay's actions by its own id.
        /// </summary>
        private readonly int callId = (int)(DateTime.Now.Ticks % 1000000) + 20000;
        private readonly DateTime start = DateTime.Now;

        public GreetingTests(GreetingFixture fixture)
        {
            // The agent's greeting: extension 101 in queue 800 plays IVR 9001 (greeting101.wav, 2.5 s).
            StandIns.Scalar(StandIns.AgentGreeting, "DELETE FROM AgentSettings WHERE Extension = '101'");
            StandIns.EndCalls("101", "9001");
        }

        /// <summary>
        /// Only Active varies between tests; the constructor has already deleted any earlier row
        /// for 101, so each test starts with exactly this one row.
        /// </summary>
        private static void AgentRow(bool active) =>
            StandIns.Scalar(StandIns.AgentGreeting, "INSERT INTO AgentSettings (Extension, Queue, Filename, IVR, Duration, Active) VALUES ('101', '800', 'greeting101', '9001', 60, @active)", "@active", active);

        private ActiveConnection Call(ConnectionStatus status, Dictionary<string, string> attachedData, string internalParty = null) => new ActiveConnection
        {
            CallID = callId, DN = new DN { Number = "101", ActualTypeName = "Extension" }, Status = status, ExternalParty = "5550100", IsInbound = true,
            InternalParty = internalParty == null ? null : new DN { Number = internalParty, ActualTypeName = "Queue" }, AttachedData = attachedData
        };

        /// <summary>
        /// Both filters compare the callId argument, as a string, with this test's id and take only
        /// actions recorded since start, so other tests' calls are not counted.
        /// </summary>
        private List<JObject> Barges() => StandIns.RelayActions("BargeInCall", start).Where(a => (string)a["args"]["callId"] == callId.ToString()).ToList();
        private List<JObject> Drops() => StandIns.RelayActions("DropCall", start).Where(a => (string)a["args"]["callId"] == callId.ToString()).ToList();

        [Fact]
        public void InsertedQueueCall_WithOnlyRequestedTargetId_BargesOnce_StoresTheLength_AndDropsTheLeg()
        {
            AgentRow(true);
            var attached = new Dictionary<string, string> { ["requested-target-id"] = "800.1234" };
            StandIns.Relay("POST", "/standin/connections", Call(ConnectionStatus.Talking, attached));

            Assert.True(StandIns.WaitFor(() => Barges().Count == 1, 5000));
            Assert.Equal("9001", (string)Barges()[0]["args"]["bargeInWithExt"]);
            Assert.Equal("101", (string)Barges()[0]["args"]["activeCallExt"]);
            // A second event for the same call finds the greeting leg and does not barge again.
            StandIns.Relay("PUT", "/standin/connections", Call(ConnectionStatus.Talking, attached));

            Assert.True(StandIns.WaitFor(() => Drops().Count == 1, 15000));
            Assert.Single(Barges());
            Assert.Equal("9001", (string)Drops()[0]["args"]["extNumber"]);
            // The drop must be stamped at least 7.4 seconds after the barge.
            Assert.True((DateTime)Drops()[0]["time"] - (DateTime)Barges()[0]["time"] >= TimeSpan.FromMilliseconds(7400));
            // 2500 is the 2.5-second greeting101.wav expressed in milliseconds.
            Assert.Equal("2500", StandIns.Scalar(StandIns.AgentGreeting, "SELECT FileDuration FROM AgentSettings WHERE Extension = '101'"));
            StandIns.Relay("DELETE", $"/standin/connections/{callId}/101");
        }

        [Fact]
        public void InsertAndUpdateOfTheSameCallAtOnce_BargeTheGreetingOnce()
        {
            AgentRow(true);
            var attached = new Dictionary<string, string> { ["requested-target-id"] = "800.1234" };
            StandIns.Relay("POST", "/standin/connections", Call(ConnectionStatus.Talking, attached));
            // The update follows the insert without waiting for the barge, yet only one barge and
            // one drop may result.
            StandIns.Relay("PUT", "/standin/connections", Call(ConnectionStatus.Talking, attached));

            Assert.True(StandIns.WaitFor(() => Drops().Count == 1, 15000));
            // The extra second gives a late second barge or drop time to appear before the counts
            // are checked.
            System.Threading.Thread.Sleep(1000);
            Assert.Single(Barges());
            Assert.Single(Drops());
            StandIns.Relay("DELETE", $"/standin/connections/{callId}/101");
        }

        [Fact]
        public void APromptWithAFractionOfAMillisecond_IsStoredInWholeMilliseconds_AndItsLegDropped()
        {
            string prompt = StandIns.RelayFile(StandIns.PromptsPath + "greeting101.wav");
            // Replaces the relay's greeting101.wav with a 2500.625 ms file; the finally block
            // copies the seed file back, so later tests again see 2.5 seconds.
            StandIns.WriteWav(prompt, 2500.625);
            try
            {
                AgentRow(true);
                StandIns.Relay("POST", "/standin/connections", Call(ConnectionStatus.Talking, new Dictionary<string, string> { ["requested-target-id"] = "800.1234" }));

                Assert.True(StandIns.WaitFor(() => Drops().Count == 1, 15000));
                // 2500.625 ms must be stored as 2501 rather than 2500, so the length is rounded,
                // not truncated.
                Assert.Equal("2501", StandIns.Scalar(StandIns.AgentGreeting, "SELECT FileDuration FROM AgentSettings WHERE Extension = '101'"));
            }
            finally
            {
                System.IO.File.Copy(System.IO.Path.Combine(StandIns.Root, "stubs", "Relay", "seed") + StandIns.PromptsPath + "greeting101.wav", prompt, true);
                StandIns.Relay("DELETE", $"/standin/connections/{callId}/101");
            }
        }

        [Fact]
        public void UpdatedCall_WhoseInternalPartyIsTheQueue_GetsTheGreeting()
        {
            AgentRow(true);
            // With no attached data, the queue is known only as internal party 800; the call is
            // first posted as ringing, then updated to talking.
            StandIns.Relay("POST", "/standin/connections", Call(ConnectionStatus.Ringing, new Dictionary<string, string>(), "800"));
            StandIns.Relay("PUT", "/standin/connections", Call(ConnectionStatus.Talking, new Dictionary<string, string>(), "800"));

            Assert.True(StandIns.WaitFor(() => Drops().Count == 1, 15000));
            Assert.Single(Barges());
            StandIns.Relay("DELETE", $"/standin/connections/{callId}/101");
        }

        [Fact]
        public void NoGreeting_WithoutAnActiveRow_OrWhenTheNumberIsNoQueue()
        {
            // Both events must give no barge: first an inactive row with a matching
            // requested-target-id, then an active row whose queue is 102 while the update carries
            // only extnumber 102.
            AgentRow(false);
            StandIns.Relay("POST", "/standin/connections", Call(ConnectionStatus.Talking, new Dictionary<string, string> { ["requested-target-id"] = "800.77" }));
            StandIns.Scalar(StandIns.AgentGreeting, "UPDATE AgentSettings SET Active = 1, Queue = '102' WHERE Extension = '101'");
            StandIns.Relay("PUT", "/standin/connections", Call(ConnectionStatus.Talking, new Dictionary<string, string> { ["extnumber"] = "102" }));

            // Nothing positive can be polled for, so the test waits a fixed 4 seconds before
            // checking that no barge was recorded.
            System.Threading.Thread.Sleep(4000);
            Assert.Empty(Barges());
            StandIns.Relay("DELETE", $"/standin/connections/{callId}/101");
        }
    }
}
