/*
 * Beeps into talking calls for the extension groups stored in the BargeIn table. StartService
 * attaches one handler to both the insert and update connection events and another to delete
 * events, then connects the three hubs. ReadSettings then fills groupBeeps; it needs StartService
 * to have run first, because it reads group members through rsClient, which only StartService
 * sets. Each insert or update for a talking extension leg is matched against groupBeeps, and a
 * match starts one BeepAsync loop, registered in beepingCalls under "callId/extension". The delete
 * event for that leg removes the entry and cancels its token, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BargeIn.Data;
using FenriTia.Common.Utils;
using FenriTia.Logging;
using RelayServices.Data;
using RelayServices.Data.TcxClones;
using RelayServices.Shared;

namespace BargeIn.Service
{
    /// <summary>
    /// Plays the recording beep: when a call starts talking on a member of a configured extension
    /// group and matches one of the group's chosen options (inbound, outbound, queue call), the
    /// group's beep extension is barged into that call after the initial delay, then again every
    /// Frequency seconds while the call lasts, or only once with Play Once.
    /// </summary>
    public class BargeInSoundService
    {
        private static FenriTiaLogger Applog = new FenriTiaLogger("3CX Recording Beep Library", true);

        /// <summary>One BargeIn row, as the settings tool stores it, with its group's members.</summary>
        private class GroupBeep
        {
            public string GroupName;
            /// <summary>
            /// Inbound and Outbound are tested against the leg's direction, and QueueCalls against
            /// the queue signs in HandleConnectionEvent; ReadSettings drops a row with all three
            /// false.
            /// </summary>
            public bool Inbound, Outbound, QueueCalls, PlayOnce;
            /// <summary>
            /// Both are in seconds; a Frequency of zero or less beeps once, as Play Once does.
            /// </summary>
            public int Frequency, InitialDelay;
            public string BargeInExtension;
            /// <summary>
            /// The group's extension numbers, filled by ReadSettings; a row whose group is not
            /// found keeps this set empty and so matches no call.
            /// </summary>
            public HashSet<string> Members = new HashSet<string>();
        }

        private Client rsClient;
        private ConnectionInsertEvents connectionInsertEvents;
        private ConnectionUpdateEvents connectionUpdateEvents;
        private ConnectionDeleteEvents connectionDeleteEvents;
        /// <summary>
        /// ReadSettings replaces this list as a whole and never changes it afterwards, so a handler
        /// that reads the reference once works on one consistent set while settings are reloaded.
        /// </summary>
        private volatile List<GroupBeep> groupBeeps = new List<GroupBeep>();
        /// <summary>The calls being beeped, by call id and extension; cancelled when the call ends.</summary>
        private readonly ConcurrentDictionary<string, CancellationTokenSource> beepingCalls = new ConcurrentDictionary<string, CancellationTokenSource>();

        /// <summary>
        /// Connects to the relay's connection events (only with core relay set) and says whether
        /// the service can run.
        /// </summary>
        public bool StartService()
        {
            try
            {
                // Returns before rsClient is set, so a later ReadSettings fails, logs the error
                // and leaves groupBeeps empty.
                if (!MySettings.UseCoreRelay)
                {
                    Applog.WriteError("UseCoreRelay is not set: there are no call events to beep on.");
                    return false;
                }
                rsClient = MySettings.rsClient;
                connectionInsertEvents = new ConnectionInsertEvents();
                connectionUpdateEvents = new ConnectionUpdateEvents();
                connectionDeleteEvents = new ConnectionDeleteEvents();
                connectionInsertEvents.InsertEvent += HandleConnectionEvent;
                // Updates go to the same handler as inserts, so a leg that only later turns
                // Talking is still caught.
                connectionUpdateEvents.UpdateEvent += HandleConnectionEvent;
                connectionDeleteEvents.DeleteEvent += HandleConnectionDeleteEvent;
                // The caller blocks until all three hubs have connected, one after another; a
                // failure arrives here wrapped in an AggregateException and makes the method
                // return false.
                Task.Run(async () =>
                {
                    await connectionInsertEvents.ConnectToHub();
                    await connectionUpdateEvents.ConnectToHub();
                    await connectionDeleteEvents.ConnectToHub();
                }).Wait();
                Applog.WriteInfo("Connected to the relay's connection events");
                return true;
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "StartService: ");
                return false;
            }
        }

        /// <summary>Loads the BargeIn rows and the members of their groups from the relay.</summary>
        public void ReadSettings()
        {
            try
            {
                // Rows are collected into a new list and published only at the end, so a database
                // or relay error keeps the previous settings in effect.
                var beeps = new List<GroupBeep>();
                using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
                using (SqlCommand cmd = new SqlCommand("SELECT [Group Name],[QueueCalls],[Outbound],[Inbound],[Play Once],[Frequency],[Initial Delay],[BargeInExtension] FROM [BargeIn]", con))
                {
                    con.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            beeps.Add(new GroupBeep
                            {
                                GroupName = reader["Group Name"].ToString(),
                                QueueCalls = SharedUtils.ParseBoolean(reader["QueueCalls"].ToString()),
                                Outbound = SharedUtils.ParseBoolean(reader["Outbound"].ToString()),
                                Inbound = SharedUtils.ParseBoolean(reader["Inbound"].ToString()),
                                PlayOnce = SharedUtils.ParseBoolean(reader["Play Once"].ToString()),
                                Frequency = SharedUtils.ParseInt32(reader["Frequency"].ToString().Trim()),
                                InitialDelay = SharedUtils.ParseInt32(reader["Initial Delay"].ToString().Trim()),
                                BargeInExtension = reader["BargeInExtension"].ToString().Trim()
                            });
                        }
                    }
                }

                // Blocks on the relay call; a null answer counts as no groups, which leaves every
                // row without members.
                List<Group> groups = Task.Run(() => rsClient.GetExtensionGroups(3)).Result ?? new List<Group>();
                foreach (var beep in beeps)
                {
                    // Group names must match exactly, case included; of several groups with the
                    // same name only the first is used.
                    var group = groups.FirstOrDefault(g => g.Name == beep.GroupName);
                    if (group?.Members != null)
                        beep.Members.UnionWith(group.Members.Select(m => m.Number));
                }
                // Drops rows without a beep extension or with no call type chosen; for example
                // Inbound false, Outbound false, QueueCalls true is kept, while all three false is
                // not.
                groupBeeps = beeps.Where(b => b.BargeInExtension != "" && (b.Inbound || b.Outbound || b.QueueCalls)).ToList();
                Applog.WriteInfo($"Read settings: beeping for {string.Join(", ", groupBeeps.Select(b => b.GroupName))}");
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "ReadSettings: ");
            }
        }

        private void HandleConnectionEvent(object sender, ConnectionEventArgs e)
        {
            try
            {
                var ac = e.ActiveConnection;
                // Only a leg that is talking on an extension counts; ringing legs and legs on
                // other DN types are ignored.
                if (ac == null || ac.Status != ConnectionStatus.Talking || ac.DN == null || ac.DN.ActualTypeName != "Extension")
                    return;
                var beeps = groupBeeps;
                // The beep extension's own leg is never beeped.
                if (beeps.Any(b => b.BargeInExtension == ac.DN.Number))
                    return;
                var data = ac.AttachedData ?? new Dictionary<string, string>();
                // Any one of three signs marks a queue call: a requested-target-id entry, an
                // extnumber entry other than MakeCall, or a Queue as the internal party.
                bool queueCall = data.ContainsKey("requested-target-id")
                    || (data.ContainsKey("extnumber") && data["extnumber"] != "MakeCall")
                    || ac.InternalParty?.ActualTypeName == "Queue";
                // The first row that contains the extension and accepts the call type wins, so an
                // extension in two groups is beeped only by the earlier row. For example, a member
                // of a group with only Inbound and QueueCalls set, talking on an outbound call, is
                // beeped only if the call carries a queue sign.
                var beep = beeps.FirstOrDefault(b => b.Members.Contains(ac.DN.Number)
                    && ((b.Inbound && ac.IsInbound) || (b.Outbound && !ac.IsInbound) || (b.QueueCalls && queueCall)));
                if (beep == null)
                    return;

                var cancel = new CancellationTokenSource();
                // TryAdd keeps one loop per call and extension: later Talking updates for the same
                // leg find the key present and start nothing. The entry stays until the delete
                // event, even after a Play Once loop has finished, so such a leg is not beeped
                // again.
                if (beepingCalls.TryAdd(ac.CallID + "/" + ac.DN.Number, cancel))
                    Task.Run(() => BeepAsync(beep, ac.CallID, ac.DN.Number, cancel.Token));
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "HandleConnectionEvent: ");
            }
        }

        private void HandleConnectionDeleteEvent(object sender, ConnectionEventArgs e)
        {
            var ac = e.ActiveConnection;
            // Builds the key the same way as the insert path; a delete for a leg that was never
            // beeped finds nothing and does nothing.
            if (ac?.DN != null && beepingCalls.TryRemove(ac.CallID + "/" + ac.DN.Number, out var cancel))
                cancel.Cancel();
        }

        private async Task BeepAsync(GroupBeep beep, int callId, string extension, CancellationToken cancel)
        {
            try
            {
                // Cancelling during either delay throws TaskCanceledException, which is caught
                // silently below; a call that ends within the initial delay is never beeped.
                await Task.Delay(TimeSpan.FromSeconds(beep.InitialDelay), cancel);
                while (!cancel.IsCancellationRequested)
                {
                    // The result is only logged; a false answer does not stop the repeats.
                    bool status = await rsClient.BargeInCall(beep.BargeInExtension, extension);
                    Applog.WriteInfo($"Beep {beep.BargeInExtension} into call {callId} on {extension} ({beep.GroupName}): {status}");
                    // With InitialDelay 5 and Frequency 30, the beeps go at about 5, 35 and 65
                    // seconds, and so on until the call ends; with Play Once only the one at 5
                    // seconds plays.
                    if (beep.PlayOnce || beep.Frequency <= 0)
                        break;
                    await Task.Delay(TimeSpan.FromSeconds(beep.Frequency), cancel);
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "BeepAsync: ");
            }
        }
    }
}
