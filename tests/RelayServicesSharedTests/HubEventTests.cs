using System.Collections.Generic;
using System.Threading.Tasks;
using RelayServices.Data;
using RelayServices.Data.TcxClones;
using RelayServices.Shared;
using Xunit;

namespace Backend.Tests.RelayServicesSharedTests
{
    public class HubEventTests
    {
        public HubEventTests()
        {
            StandIns.StartRelay();
            new Client("http", "127.0.0.1", 8800, "api");
        }

        [Fact]
        public async Task ReportedConnection_ReachesTheInsertHandler()
        {
            var events = new ConnectionInsertEvents();
            var received = new List<ConnectionEventArgs>();
            // The list is locked because the handler and the polling predicate both touch it.
            events.InsertEvent += (s, e) => { lock (received) received.Add(e); };
            // Connecting before the POST gives the relayed notification a listener.
            await events.ConnectToHub();

            StandIns.Relay("POST", "/standin/connections", new ActiveConnection
            {
                CallID = 4711, DN = new DN { Number = "103", ActualTypeName = "Extension" }, Status = ConnectionStatus.Talking,
                ExternalParty = "5550100", IsInbound = true, AttachedData = new Dictionary<string, string> { ["chid"] = "x" }
            });

            // Matching on CallID 4711 keeps unrelated events from satisfying the wait, which gives
            // up after the 10000 limit.
            Assert.True(StandIns.WaitFor(() => { lock (received) return received.Exists(e => e.ActiveConnection.CallID == 4711); }, 10000));
            var args = received.Find(e => e.ActiveConnection.CallID == 4711);
            Assert.Equal(NotificationAction.INSERT, args.Action);
            Assert.Equal("103", args.ActiveConnection.DN.Number);
            Assert.Equal(ConnectionStatus.Talking, args.ActiveConnection.Status);
            Assert.Equal("x", args.ActiveConnection.AttachedData["chid"]);
            await events.DisposeConnection();
            // The path holds call ID 4711 and DN 103 to remove the posted connection.
            StandIns.Relay("DELETE", "/standin/connections/4711/103");
        }

        [Fact]
        public async Task ForwardingProfileUpdate_ReachesTheUpdateHandler()
        {
            var events = new FwdProfileUpdateEvents();
            var received = new List<FwdProfileEventArgs>();
            events.UpdateEvent += (s, e) => { lock (received) received.Add(e); };
            await events.ConnectToHub();

            // Only Action is sent, and the test expects it to surface as
            // NotificationAction.UPDATE.
            StandIns.Relay("POST", "/standin/notify/FwdProfileUpdateHub", new { Action = "UPDATE" });

            Assert.True(StandIns.WaitFor(() => { lock (received) return received.Count > 0; }, 10000));
            Assert.Equal(NotificationAction.UPDATE, received[0].Action);
            await events.DisposeConnection();
        }
    }
}
