/*
 * Runs one BargeInSoundService for the whole class and checks which calls it beeps on by watching
 * the BargeInCall actions the relay records. Each test writes group rows straight into the BargeIn
 * table and has the service reread them with ReadSettings. It then posts a call leg to the relay
 * and later deletes it. Every test instance draws its own call ID and start time, so Beeps counts
 * only this test's actions even though the service and relay are shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BargeIn.Service;
using Newtonsoft.Json.Linq;
using RelayServices.Data.TcxClones;
using Xunit;

namespace Backend.Tests.BargeInServiceTests
{
    /// <summary>One sound service, started behind the licence check as OnStart would start it.</summary>
    public class SoundServiceFixture
    {
        public BargeInSoundService Service { get; } = new BargeInSoundService();

        public SoundServiceFixture()
        {
            StandIns.StartSql();
            StandIns.StartRelay();
            // If StartService returns false the fixture fails while it is being built, and every
            // test in the class fails with it.
            Assert.True(Service.StartService());
        }
    }

    public class RecordingBeepTests : IClassFixture<SoundServiceFixture>
    {
        private readonly SoundServiceFixture fixture;
        /// <summary>
        /// Ticks modulo 1,000,000 plus 40,000 gives an ID from 40,000 to 1,039,999; for example,
        /// ticks ending in 123456 give 163456.
        /// </summary>
        private readonly int callId = (int)(DateTime.Now.Ticks % 1000000) + 40000;
        private readonly DateTime start = DateTime.Now;

        public RecordingBeepTests(SoundServiceFixture fixture)
        {
            this.fixture = fixture;
            StandIns.Scalar(StandIns.RecordingBeep, "DELETE FROM BargeIn");
            // Legs left from an earlier test on these numbers are ended first, so they cannot beep
            // during this one.
            StandIns.EndCalls("102", "103", "200");
        }

        /// <summary>A group's row as the settings tool saves it.</summary>
        private static void GroupRow(string group, bool inbound, bool outbound, bool playOnce) =>
            StandIns.Scalar(StandIns.RecordingBeep,
                "INSERT INTO BargeIn ([Group Name],[OnlyQueueCalls],[AllCalls],[QueueCalls],[Outbound],[Inbound],[Play Once],[Queue],[Frequency],[Initial Delay],[BargeInExtension]) " +
                "VALUES (@group, 'False', 'True', 'False', @outbound, @inbound, @once, '', '2', '1', '200')",
                "@group", group, "@outbound", outbound.ToString(), "@inbound", inbound.ToString(), "@once", playOnce.ToString());

        /// <summary>
        /// Posts a talking leg for the extension under this test's call ID, with an external party
        /// and the given direction.
        /// </summary>
        private void Call(string extension, bool inbound) => StandIns.Relay("POST", "/standin/connections", new ActiveConnection
        {
            CallID = callId, DN = new DN { Number = extension, ActualTypeName = "Extension" }, Status = ConnectionStatus.Talking,
            ExternalParty = "5550199", IsInbound = inbound, AttachedData = new Dictionary<string, string>()
        });

        private void EndCall(string extension) => StandIns.Relay("DELETE", $"/standin/connections/{callId}/{extension}");

        /// <summary>
        /// Filtering on callId keeps out beeps for any other call that the relay recorded since
        /// start.
        /// </summary>
        private List<JObject> Beeps() => StandIns.RelayActions("BargeInCall", start).Where(a => (string)a["args"]["callId"] == callId.ToString()).ToList();

        [Fact]
        public void InboundCallOnAGroupMember_IsBeepedAfterTheDelay_ThenEveryFrequency_UntilItEnds()
        {
            GroupRow("Sales Team", inbound: true, outbound: false, playOnce: false);
            fixture.Service.ReadSettings();
            Call("102", inbound: true);

            Assert.True(StandIns.WaitFor(() => Beeps().Count >= 2, 6000));
            EndCall("102");
            var beeps = Beeps();
            Assert.Equal("200", (string)beeps[0]["args"]["bargeInWithExt"]);
            Assert.Equal("102", (string)beeps[0]["args"]["activeCallExt"]);
            // GroupRow sets an initial delay of 1 and a frequency of 2. The first beep is
            // therefore expected about 1 second after start and the next about 2 seconds later,
            // and the ranges leave slack for polling.
            Assert.InRange(((DateTime)beeps[0]["time"] - start).TotalSeconds, 0.9, 3);
            Assert.InRange(((DateTime)beeps[1]["time"] - (DateTime)beeps[0]["time"]).TotalSeconds, 1.9, 3);
            // Waiting longer than one period after the call ended shows that no further beep was
            // sent.
            Thread.Sleep(2500);
            Assert.Equal(beeps.Count, Beeps().Count);
        }

        [Fact]
        public void PlayOnce_BeepsOnlyOnce()
        {
            GroupRow("Front Desk", inbound: true, outbound: false, playOnce: true);
            fixture.Service.ReadSettings();
            Call("103", inbound: true);

            // 4.5 seconds is long enough for beeps at about 1 and 3 seconds, so a repeating beep
            // would have produced a second action.
            Thread.Sleep(4500);
            EndCall("103");
            Assert.Single(Beeps());
        }

        [Fact]
        public void NoBeep_OutsideTheGroup_OrForADirectionNotChosen()
        {
            // 102 is a Sales Team member, as the first test shows. Here Sales Team plays only on
            // outbound calls, and Front Desk's inbound row must not reach 102.
            GroupRow("Front Desk", inbound: true, outbound: false, playOnce: false);
            GroupRow("Sales Team", inbound: false, outbound: true, playOnce: false);
            fixture.Service.ReadSettings();
            Call("102", inbound: true);

            Thread.Sleep(2500);
            EndCall("102");
            Assert.Empty(Beeps());
        }

        [Fact]
        public void AuthorizeStart_RefusesWithoutALicence()
        {
            Assert.False(new RecordingBeep().AuthorizeStart());
        }
    }
}
