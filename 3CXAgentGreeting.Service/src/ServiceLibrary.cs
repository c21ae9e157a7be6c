/*
 * Watches phone-system connection events through three relay hubs and, when an agent extension is
 * talking on a call that came through a queue, barges a greeting IVR into the agent's call and
 * later drops it. Insert and update events get the queue number from the call's attached data or
 * from its internal party, confirm it with the relay client, and look up the agent's active IVR in
 * the AgentSettings table. They barge only when the agent has no connection to that IVR and the
 * static RingingList accepts the "ivr:extension" key. A background task then waits five seconds
 * plus the prompt length, which is cached in AgentSettings, drops the first IVR connection and
 * releases the key. ServiceStartAsync creates RingingList before it attaches any handler, and
 * AuthorizeStart separately checks the license and the phone-system version.
 */
using _3CXAgentGreeting.Shared;
using RelayServices.Data;
using RelayServices.Data.TcxClones;
using RelayServices.Shared;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using FenriTia.Licensing;
using FenriTia.Logging;
using LanvoLix.AdvancedUtils;

namespace _3CXAgentGreeting.Service
{
    public class ServiceLibrary
    {
        /// <summary>
        /// Used only by AuthorizeStart, which hands it an unopened SqlConnection built from
        /// MySettings.ConnectionString.
        /// </summary>
        private readonly IFenriTiaLicenseManager MyFenriTiaLicenseManager;
        private readonly IApplicationMultiTenantHelper MyApplicationMultiTenantHelper;
        /// <summary>
        /// Static, so every ServiceLibrary instance shares it. Keys are "ivr:extension" and values
        /// are the agent call's CallID. An entry exists from the moment a handler wins TryAdd until
        /// DropCallThread finishes, and while it exists no other event can barge the same IVR into
        /// that extension. It is null until InitRingingList runs.
        /// </summary>
        private static ConcurrentDictionary<string, string> RingingList;
        /// <summary>
        /// The three event sources are created and subscribed only when MySettings.UseCoreRelay is
        /// true; otherwise they stay null.
        /// </summary>
        ConnectionInsertEvents connectionInsertEvents;
        ConnectionUpdateEvents connectionUpdateEvents;
        ConnectionDeleteEvents connectionDeleteEvents;
        private static FenriTiaLogger Applog = new FenriTiaLogger("3CX Agent Greetings Library", true);
        /// <summary>
        /// Built once from settings when the type is first used and shared by every handler. The
        /// port setting goes through Convert.ToInt32, so a non-numeric value throws while the type
        /// initializes.
        /// </summary>
        public static Client rsClient = new Client(MySettings.RelayServicesProtocol, MySettings.RelayServicesDnsName, Convert.ToInt32(MySettings.RelayServicesPort), MySettings.ApiVersion);
        /// <summary>
        /// Chains to the injecting constructor with the concrete tenant helper and license manager.
        /// </summary>
        public ServiceLibrary() : this(new ApplicationMultiTenantHelper(), new FenriTiaLicenseManager())
        {
        }
        public ServiceLibrary(IApplicationMultiTenantHelper applicationMultiTenantHelper, IFenriTiaLicenseManager fenriTiaLicenseManager)
        {
            this.MyApplicationMultiTenantHelper = applicationMultiTenantHelper;
            this.MyFenriTiaLicenseManager = fenriTiaLicenseManager;
        }

        /// <summary>
        /// The ringing list is created first, so it exists before any handler can run. Each handler
        /// is attached before its hub connection is opened, so events that arrive right after
        /// connecting are not lost. When UseCoreRelay is false, only the ringing list is created:
        /// no events are subscribed and the start message is not logged.
        /// </summary>
        public async Task ServiceStartAsync()
        {
            InitRingingList();
            if (MySettings.UseCoreRelay)
            {
                connectionInsertEvents = new ConnectionInsertEvents();
                connectionUpdateEvents = new ConnectionUpdateEvents();
                connectionDeleteEvents = new ConnectionDeleteEvents();
                connectionInsertEvents.InsertEvent += HandlePhoneSystemInsertEvent;
                connectionUpdateEvents.UpdateEvent += HandlePhoneSystemUpdateEvent;
                connectionDeleteEvents.DeleteEvent += HandleConnectionDeleteEvent;
                await connectionInsertEvents.ConnectToHub();
                await connectionUpdateEvents.ConnectToHub();
                await connectionDeleteEvents.ConnectToHub();

                // Fetched from the relay only when no path is configured. DropCallThread puts this
                // value directly in front of a prompt filename with no separator added.
                if (string.IsNullOrEmpty(MySettings.PromptPath))
                    MySettings.PromptPath = Task.Run(() => rsClient.GetPromptsPath()).Result;

                Applog.WriteInfo("Started 3CX Agent Greeting Service");
            }

        }

        /// <summary>
        /// Logs the attached data of deleted connections that were talking on an extension and
        /// carried "requested-target-id"; it takes no other action and does not touch RingingList.
        /// </summary>
        private void HandleConnectionDeleteEvent(object sender, ConnectionEventArgs e)
        {
            try
            {
                // The event args carry their own action, so an event of another kind raised on
                // this hub is ignored.
                if (e.Action.ToString() != "DELETE") return;
                var ac = e.ActiveConnection;
                if (ac == null)
                    return;
                if (ac.Status == ConnectionStatus.Talking && ac.DN != null && ac.DN.ActualTypeName == "Extension"
                    && ac.AttachedData.ContainsKey("requested-target-id")
                    )
                {
                    var properties = PrepareConnectionProperties(ac);
                    Applog.WriteWarning("Step Delete: Attached Data is: " + properties);
                }
            }
            catch (Exception exception)
            {
                Applog.WriteError(exception, "");
            }
        }

        /// <summary>
        /// Called on every ServiceStartAsync, so a second start replaces the static dictionary and
        /// discards any keys still held in it. If construction throws, only the message is logged
        /// and RingingList stays as it was, possibly null.
        /// </summary>
        private void InitRingingList()
        {
            try
            {
                int capacity = 101;
                // With 8 processors this gives a concurrency level of 32. The capacity is only the
                // starting size, and the dictionary grows beyond it as needed.
                int concurrencyLevel = Environment.ProcessorCount * 4;

                RingingList = new ConcurrentDictionary<string, string>(concurrencyLevel, capacity);
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex.Message);
            }
        }
        /// <summary>
        /// Returns true only when the license manager accepts the product code and the version
        /// check passes. A failed license check, a failed version check or any exception returns
        /// false, and each case logs its reason.
        /// </summary>
        public bool AuthorizeStart()
        {
            bool retVal = false;
            try
            {
                string Message;
                using (SqlConnection sqlConnection = new SqlConnection(MySettings.ConnectionString))
                {
                    if (MyFenriTiaLicenseManager.AuthorizeStart("3CXAGV18", "V18", sqlConnection, out Message))
                    {
                        Applog.WriteInfo("Passed license key verification");

                        string _3CXVersion = "18.0";
                        if (MySettings.UseCoreRelay)
                        {
                            // The relay's reply has to equal "18.0" exactly, so a reply such as
                            // "18.0.1" fails the check.
                            string xpbx_version = Task.Run(() => rsClient.Get3CXVersion()).Result;

                            if (_3CXVersion == xpbx_version)
                            {
                                if (MySettings.Debug) Applog.WriteInfo("Passed 3CX version verification: " + _3CXVersion);
                                retVal = true;
                            }
                            else
                            {
                                Applog.WriteError($"Did not pass 3CX version verification.  Was expecting {_3CXVersion}");
                            }
                        }
                        else
                        {
                            // Without core relay, the check is left to VersionUtils with the same
                            // expected version string.
                            if (VersionUtils.Validate3CXVersion(_3CXVersion))
                            {
                                Applog.WriteInfo("Passed 3CX version verification: " + _3CXVersion);
                                retVal = true;
                            }
                            else
                            {
                                Applog.WriteError($"Did not pass 3CX version verification.  Was expecting {_3CXVersion}");
                            }
                        }
                    }
                    else
                    {
                        Applog.WriteError($"Did not pass license key verification: {Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                Applog.WriteError("AuthorizeStart error: " + ex.Message);
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// Runs on each UPDATE event. An agent extension that is talking gets its queue number from
        /// "requested-target-id" or "extnumber" in the attached data, or from the internal party
        /// when neither key applies. The queue must be confirmed by the relay, and the agent must
        /// have an active IVR in AgentSettings. Because the method is async void, the event source
        /// neither waits for it nor sees its errors; the catch below logs them.
        /// </summary>
        private async void HandlePhoneSystemUpdateEvent(object sender, ConnectionEventArgs e)
        {
            // Used only for log timestamps around the barge.
            DateTime bargeTime = DateTime.Now;
            var properties = "";
            try
            {
                if (e.Action.ToString() != "UPDATE")
                    return;
                var ac = e.ActiveConnection;
                if (ac == null)
                    return;
                // Only connections that are in the talking state on an extension DN are
                // considered; ringing, held or non-extension legs are skipped.
                if (ac.Status == ConnectionStatus.Talking && ac.DN != null && ac.DN.ActualTypeName == "Extension")
                {
                    // The if branch takes calls that carry "requested-target-id", or an
                    // "extnumber" other than "MakeCall". A call with neither key, or with only
                    // "extnumber" equal to "MakeCall", goes to the else branch and uses the
                    // internal party instead.
                    if (ac.AttachedData.ContainsKey("requested-target-id") || (ac.AttachedData.ContainsKey("extnumber") && ac.AttachedData["extnumber"].ToString() != "MakeCall"))
                    {
                        properties = PrepareConnectionProperties(ac);
                        Applog.WriteWarning("Step Update if block: Attached Data is: " + properties);
                        string queueNumber = string.Empty;
                        if (ac.AttachedData.ContainsKey("requested-target-id"))
                        {
                            var requestedTargetId = ac.AttachedData["requested-target-id"].ToString();
                            // The queue number is the part before the first dot, e.g. "800.1"
                            // gives dotIndex 3 and queue "800". A value with no dot gives -1, so
                            // Substring throws and the catch only logs.
                            var dotIndex = requestedTargetId.IndexOf('.');
                            queueNumber = requestedTargetId.Substring(0, dotIndex);
                        }
                        else if (ac.AttachedData.ContainsKey("extnumber"))
                        {
                            queueNumber = ac.AttachedData["extnumber"].ToString();
                        }
                        var queue = Task.Run(() => rsClient.GetQueueExtension(queueNumber, 3)).Result;
                        // The relay lookup confirms the number is a queue. A null result, or a
                        // different number, means the call did not come through a queue, and
                        // nothing happens.
                        if (queue != null && queue.Number == queueNumber)
                        {
                            string ivr = GetIvrNumber(queueNumber, ac.DN.Number.ToString());
                            Applog.WriteWarning($"update if GetIvrNumber(): {ivr}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}");
                            // GetIvrNumber returns "" when the agent has no active row for this
                            // queue or when the query fails, so either case skips the barge.
                            if (ivr != "")
                            {

                                var ivrConnections = Task.Run(() => rsClient.GetActiveConnectionsByIVR(ivr, ac.DN.Number.ToString())).Result;
                                Applog.WriteWarning($"Update if acivr count: {ivrConnections.Count}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall},IVR: {ivr}");
                                // Barge only when no connection to this greeting IVR already
                                // exists for the agent. The same call can raise several update and
                                // insert events, and this check keeps the greeting from being
                                // barged in twice; RingingList holds the agent's greeting from the
                                // barge until DropCallThread ends, so two events at once barge once.
                                if (ivrConnections.Count == 0 && RingingList.TryAdd(ivr + ":" + ac.DN.Number, ac.CallID.ToString()))
                                {
                                    Applog.WriteWarning($"BarginBefore update if BarginBeforeTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}");
                                    // The barge result is only logged. The drop task below starts
                                    // whether or not the barge succeeded, and that task is what
                                    // releases the RingingList key.
                                    bool bargeStatus = await Task.Run(() => rsClient.BargeInCall(ivr, ac.DN.Number));
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"Barginafter update if BarginafterTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}, BargeInCallStatus: {bargeStatus}");
                                    // Started on the thread pool and not awaited, so the handler
                                    // returns while the greeting plays. The task calls an async
                                    // void method, so its faults are handled only by
                                    // DropCallThread's own catch.
                                    new Task(() => { DropCallThread(ivr, ac.DN.Number, queueNumber); }).Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        // On this branch the queue is taken from the internal party of the agent's
                        // connection.
                        string queueNumber = ac.InternalParty.Number;
                        var queue = Task.Run(() => rsClient.GetQueueExtension(queueNumber, 3)).Result;
                        if (queue != null && queue.Number == queueNumber)
                        {
                            properties = PrepareConnectionProperties(ac);
                            Applog.WriteWarning("Step Update else block: Attached Data is: " + properties);
                            var ivr = GetIvrNumber(queueNumber, ac.DN.Number.ToString());
                            Applog.WriteWarning($"Update else GetIvrNumber(): {ivr}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}");
                            if (ivr != "")
                            {
                                var ivrConnections = Task.Run(() => rsClient.GetActiveConnectionsByIVR(ivr, ac.DN.Number.ToString())).Result;
                                Applog.WriteWarning($"Update else acivr count: {ivrConnections.Count}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall},IVR: {ivr}");
                                if (ivrConnections.Count == 0 && RingingList.TryAdd(ivr + ":" + ac.DN.Number, ac.CallID.ToString()))
                                {
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"BarginBefore update else BarginBeforeTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}");
                                    bool bargeStatus = await Task.Run(() => rsClient.BargeInCall(ivr, ac.DN.Number));
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"Barginafter update else BarginafterTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}, BargeInCallStatus: {bargeStatus}");
                                    new Task(() => { DropCallThread(ivr, ac.DN.Number, queueNumber); }).Start();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "");
            }
        }

        /// <summary>
        /// Works out how long the greeting plays, waits, then drops the IVR leg. It reads the
        /// cached duration from AgentSettings; when that is empty, it reads the IVR's prompt file
        /// length from the relay and stores it. The key removal after the catch runs on success and
        /// on failure, so the key is always freed when the method returns.
        /// </summary>
        private async void DropCallThread(string ivr, string extension, string queueNumber)
        {
            try
            {
                // An empty result means there is no matching active row, the FileDuration column
                // is null, or the query failed; each case leads to the lookup below.
                var milliseconds = GetIvrPromptDuration(ivr, queueNumber, extension);
                if (string.IsNullOrEmpty(milliseconds))
                {
                    var ivrDetails = Task.Run(() => rsClient.GetIVR(ivr)).Result;
                    if (!string.IsNullOrEmpty(ivrDetails.PromptFilename))
                    {
                        // The WAV length comes back as a TimeSpan string and is stored in whole
                        // milliseconds, e.g. "00:00:07.5006" gives "7501". It is cached in
                        // AgentSettings so later calls skip the file lookup.
                        milliseconds = Convert.ToString(Convert.ToInt32(TimeSpan.Parse(Task.Run(() => rsClient.FileWavDuration(MySettings.PromptPath + ivrDetails.PromptFilename)).Result).TotalMilliseconds));
                        UpdateIvrFileDuration(ivr, queueNumber, extension, milliseconds);
                    }
                    else
                    {
                        // An IVR without a prompt file counts as zero length. Nothing is stored in
                        // this case, so the relay is asked again on the next greeting.
                        milliseconds = "0";
                    }
                }
                // A fixed five-second wait comes before the IVR connections are read. With a 7501
                // ms prompt, the drop happens roughly 12.5 seconds after this method starts.
                Thread.Sleep(5000);
                var ivrConnections = Task.Run(() => rsClient.GetActiveConnectionsByIVR(ivr, extension)).Result;
                if (MySettings.Debug)
                    Applog.WriteInfo($"DroCallThread started drop call Sec:{milliseconds},ivr: {ivr}, Extension: {extension}");
                // If no IVR connection exists by now, nothing is dropped and the method goes
                // straight to releasing the key.
                if (ivrConnections.Count != 0)
                {
                    for (int i = 0; i < ivrConnections.Count; i++)
                    {
                        var connectionProperties = PrepareConnectionProperties(ivrConnections[i]);
                        Applog.WriteWarning("Step DroCallThread: Connection Data is: " + connectionProperties +
                            ",\n acivr[i]: " + ivrConnections[i]?.ToString() +
                            ",\n acivr count: " + ivrConnections.Count);
                    }
                    // The cached string must parse as an int; a non-numeric value stored in
                    // FileDuration throws here and skips the drop.
                    Thread.Sleep(Convert.ToInt32(milliseconds));
                    // Only the first connection in the list is dropped, using its CallID and DN
                    // number; any others are logged above but left alone.
                    var dropcallStatus = await rsClient.DropCall(ivrConnections[0].CallID, ivrConnections[0].DN.Number);
                    Applog.WriteInfo($"DroCallThread thread ended ivr:" + ivr + ",\nCallId: " + ivrConnections[0].CallID.ToString()+",\n acivr[0].DN.Number: " + ivrConnections[0].DN.Number+",\n dropCallStatus:"+dropcallStatus);
                }
            }
            catch (Exception ex)
            {
                ServiceLibrary.Applog.WriteError("DroCallThread   " + ex);
            }
            RingingList.TryRemove(ivr + ":" + extension, out _);
        }
        /// <summary>
        /// Returns the IVR column of the first active AgentSettings row for this queue and agent
        /// extension. Convert.ToString turns a missing row (null) or a NULL column (DBNull) into
        /// "", and errors are logged and also give "". The query has no ORDER BY, so if several
        /// active rows match, which one is returned is not defined.
        /// </summary>
        private string GetIvrNumber(string queueNumber, string agentNumber)
        {
            var ivrNumber = string.Empty;
            try
            {
                using SqlConnection sqlConnection = new SqlConnection(MySettings.ConnectionString);
                sqlConnection.Open();
                SqlCommand sqlCommand = new SqlCommand(
                    "SELECT " +
                    " [IVR] " +
                    "FROM AgentSettings " +
                    "WHERE Queue = @Queue and Extension = @Extension and Active = @Active ",
                    sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("Queue", SqlDbType.VarChar).Value = queueNumber;
                sqlCommand.Parameters.Add("Extension", SqlDbType.VarChar).Value = agentNumber;
                sqlCommand.Parameters.Add("Active", SqlDbType.Bit).Value = true;
                ivrNumber = Convert.ToString(sqlCommand.ExecuteScalar());
            }
            catch (Exception ex)
            {
                ServiceLibrary.Applog.WriteError("GetIvrNumber  " + ex);
            }
            return ivrNumber;
        }
        /// <summary>
        /// Same lookup as GetIvrNumber with the IVR added to the filter. The duration is stored as
        /// text in milliseconds, and "" means there is no cached value.
        /// </summary>
        private string GetIvrPromptDuration(string ivr, string queueNumber, string agentNumber)
        {
            var fileDuration = string.Empty;
            try
            {
                using SqlConnection sqlConnection = new SqlConnection(MySettings.ConnectionString);
                sqlConnection.Open();
                SqlCommand sqlCommand = new SqlCommand(
                    "SELECT " +
                    "[FileDuration] " +
                    "FROM AgentSettings " +
                    "WHERE Queue = @Queue and Extension = @Extension and IVR=@ivr and Active = @Active ",
                    sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("Queue", SqlDbType.VarChar).Value = queueNumber;
                sqlCommand.Parameters.Add("Extension", SqlDbType.VarChar).Value = agentNumber;
                sqlCommand.Parameters.Add("IVR", SqlDbType.VarChar).Value = ivr;
                sqlCommand.Parameters.Add("Active", SqlDbType.Bit).Value = true;
                fileDuration = Convert.ToString(sqlCommand.ExecuteScalar());
            }
            catch (Exception ex)
            {
                ServiceLibrary.Applog.WriteError("GetIvrPromptDuration  " + ex);
            }
            return fileDuration;
        }
        /// <summary>
        /// Stores the measured prompt length for later greetings. The filter does not include
        /// Active, so every row with this queue, IVR and extension is updated, active or not.
        /// Failures are logged only, and the duration is then measured again next time.
        /// </summary>
        private void UpdateIvrFileDuration(string ivr, string queueNumber, string agentNumber, string milliseconds)
        {
            try
            {
                using SqlConnection sqlConnection = new SqlConnection(MySettings.ConnectionString);
                sqlConnection.Open();
                SqlCommand sqlCommand = new SqlCommand("UPDATE [AgentSettings] SET [FileDuration] = @FileDuration WHERE [Queue] = @Queue AND [IVR] = @IVR AND [Extension]=@Extension", sqlConnection)
                {
                    CommandType = CommandType.Text
                };

                sqlCommand.Parameters.Add("Queue", SqlDbType.VarChar).Value = queueNumber;
                sqlCommand.Parameters.Add("Extension", SqlDbType.VarChar).Value = agentNumber;
                sqlCommand.Parameters.Add("IVR", SqlDbType.VarChar).Value = ivr;
                sqlCommand.Parameters.Add("FileDuration", SqlDbType.VarChar).Value = milliseconds;
                sqlCommand.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                ServiceLibrary.Applog.WriteError("UpdateIvrFileDuration  " + ex);
            }
        }
        /// <summary>
        /// Mirrors the update handler for INSERT events: same filters, queue confirmation, IVR
        /// lookup, RingingList guard, barge and drop task. Only the attached-data condition
        /// differs, as the comment below states. Both handlers can fire for the same call, and the
        /// shared ringing-list key lets only one of them barge.
        /// </summary>
        private async void HandlePhoneSystemInsertEvent(object sender, ConnectionEventArgs e)
        {
            DateTime bargeTime = DateTime.Now;
            var properties = "";
            try
            {
                // Events of other kinds on this hub are ignored.
                if (e.Action.ToString() != "INSERT")
                    return;
                var ac = e.ActiveConnection;
                if (ac == null)
                    return;
                if (ac.Status == ConnectionStatus.Talking && ac.DN != null && ac.DN.ActualTypeName == "Extension")
                {
                    // Unlike the update handler, a call whose "extnumber" is "MakeCall" is left
                    // out even when it also carries a "requested-target-id".
                    if ((ac.AttachedData.ContainsKey("requested-target-id") || ac.AttachedData.ContainsKey("extnumber"))
                        && !(ac.AttachedData.ContainsKey("extnumber") && ac.AttachedData["extnumber"].ToString() == "MakeCall"))
                    {
                        properties = PrepareConnectionProperties(ac);
                        Applog.WriteWarning("Step Insert if block: Attached Data is: " + properties);
                        string queueNumber = string.Empty;
                        if (ac.AttachedData.ContainsKey("requested-target-id"))
                        {
                            var requestedTargetId = ac.AttachedData["requested-target-id"].ToString();
                            var dotIndex = requestedTargetId.IndexOf('.');
                            // Same split as in the update handler: "800.1" gives queue "800", and
                            // a value with no dot throws and is only logged.
                            queueNumber = requestedTargetId.Substring(0, dotIndex);
                        } else if (ac.AttachedData.ContainsKey("extnumber"))
                        {
                            queueNumber = ac.AttachedData["extnumber"].ToString();
                        }
                        var queue = Task.Run(() => rsClient.GetQueueExtension(queueNumber, 3)).Result;
                        if (queue != null && queue.Number == queueNumber)
                        {
                            string ivr = GetIvrNumber(queueNumber, ac.DN.Number.ToString());
                            Applog.WriteWarning($"Insert if GetIvrNumber(): {ivr}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}");
                            if (ivr != "")
                            {
                                var ivrConnections = Task.Run(() => rsClient.GetActiveConnectionsByIVR(ivr, ac.DN.Number.ToString())).Result;
                                Applog.WriteWarning($"Insert if acivr count: {ivrConnections.Count}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall},IVR: {ivr}");
                                if (ivrConnections.Count == 0 && RingingList.TryAdd(ivr + ":" + ac.DN.Number, ac.CallID.ToString()))
                                {
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"BarginBefore insert if BarginBeforeTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}");
                                    bool bargeStatus = await Task.Run(() => rsClient.BargeInCall(ivr, ac.DN.Number));
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"Barginafter insert if BarginafterTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}, BargeInCallStatus: {bargeStatus}");
                                    // Not awaited, as in the update handler; the key added just
                                    // above is released only when DropCallThread ends.
                                    new Task(() => { DropCallThread(ivr, ac.DN.Number, queueNumber); }).Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Used for connections without these keys, or marked "MakeCall", as in the
                        // update handler.
                        string queueNumber = ac.InternalParty.Number;
                        var queue = Task.Run(() => rsClient.GetQueueExtension(queueNumber, 3)).Result;
                        if (queue != null && queue.Number == queueNumber)
                        {
                            properties = PrepareConnectionProperties(ac);
                            Applog.WriteWarning("Step Update if block: Attached Data is: " + properties);
                            var ivr = GetIvrNumber(queueNumber, ac.DN.Number.ToString());
                            Applog.WriteWarning($"Insert else GetIvrNumber(): {ivr}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}");
                            if (ivr != "")
                            {
                                var ivrConnections = Task.Run(() => rsClient.GetActiveConnectionsByIVR(ivr, ac.DN.Number.ToString())).Result;
                                Applog.WriteWarning($"Insert else acivr count: {ivrConnections.Count}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall},IVR: {ivr}");
                                if (ivrConnections.Count == 0 && RingingList.TryAdd(ivr + ":" + ac.DN.Number, ac.CallID.ToString()))
                                {
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"BarginBefore insert else BarginBeforeTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}");
                                    bool bargeStatus = await Task.Run(() => rsClient.BargeInCall(ivr, ac.DN.Number));
                                    bargeTime = DateTime.Now;
                                    Applog.WriteWarning($"Barginafter insert else BarginafterTime: {bargeTime.ToString()}, con.HistoryIDOfTheCall: {ac.HistoryIDOfTheCall}, con.DN.Number: {ac.DN.Number}, BargeInCallStatus: {bargeStatus}");
                                    new Task(() => { DropCallThread(ivr, ac.DN.Number, queueNumber); }).Start();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Applog.WriteError(ex, "");
            }
        }

        /// <summary>
        /// Builds one log string from a connection: the call history id, the listed attached-data
        /// keys that are present, then DN, party, status and direction fields. A null connection
        /// gives "". Any exception is logged to both Serilog and Applog, and the text built up to
        /// that point is returned.
        /// </summary>
        private string PrepareConnectionProperties(ActiveConnection con)
        {
            string Properties = "";

            try
            {
                if (con != null)
                {
                    Properties += "con.HistoryIDOfTheCall: " + con.HistoryIDOfTheCall;
                    Properties += Environment.NewLine;
                    // Missing attached data only skips the BEGIN/END block; the rest of the string
                    // is still built.
                    if (con.AttachedData != null)
                    {
                        Properties += " :::con.AttachedData:::BEGIN::: ";
                        if (con.AttachedData.ContainsKey("requested-target-id"))
                        {
                            Properties += "; con.AttachedData[requested - target - id]: " +
                                con.AttachedData["requested-target-id"].ToString();
                        }
                        if (con.AttachedData.ContainsKey("prevCall"))
                            Properties += "; con.AttachedData[prevCall]: " + con.AttachedData["prevCall"].ToString();
                        if (con.AttachedData.ContainsKey("prevLeg"))
                            Properties += "; con.AttachedData[prevLeg]: " + con.AttachedData["prevLeg"].ToString();
                        if (con.AttachedData.ContainsKey("devcontact"))
                            Properties += "; con.AttachedData[devcontact]: " + con.AttachedData["devcontact"].ToString();
                        if (con.AttachedData.ContainsKey("sip_dialog_set_id"))
                            Properties += "; con.AttachedData[sip_dialog_set_id]: " + con.AttachedData["sip_dialog_set_id"].ToString();
                        if (con.AttachedData.ContainsKey("extnumber"))
                            Properties += "; con.AttachedData[extnumber]: " + con.AttachedData["extnumber"].ToString();
                        if (con.AttachedData.ContainsKey("onbehlfof"))
                            Properties += "; con.AttachedData[onbehlfof]: " + con.AttachedData["onbehlfof"].ToString();
                        if (con.AttachedData.ContainsKey("chid"))
                            Properties += "; con.AttachedData[chid]: " + con.AttachedData["chid"].ToString();
                        if (con.AttachedData.ContainsKey("public_qticket"))
                            Properties += "; con.AttachedData[public_qticket]: " + con.AttachedData["public_qticket"].ToString();
                        if (con.AttachedData.ContainsKey("recordsetate"))
                            Properties += "; con.AttachedData[recordsetate]: " + con.AttachedData["recordsetate"].ToString();
                        if (con.AttachedData.ContainsKey("recordpaused"))
                            Properties += "; con.AttachedData[recordpaused]: " + con.AttachedData["recordpaused"].ToString();
                        if (con.AttachedData.ContainsKey("public_push_callername"))
                            Properties += "; con.AttachedData[public_push_callername]: " + con.AttachedData["public_push_callername"].ToString();
                        if (con.AttachedData.ContainsKey("public_push_callerid"))
                            Properties += "; con.AttachedData[public_push_callerid]: " + con.AttachedData["public_push_callerid"].ToString();
                        if (con.AttachedData.ContainsKey("public_push_pickupinfo"))
                            Properties += "; con.AttachedData[public_push_pickupinfo]: " + con.AttachedData["public_push_pickupinfo"].ToString();

                        Properties += " :::con.AttachedData:::END::: ";
                    }
                    Properties += Environment.NewLine;
                    // DN is used without a null check. Event handlers filter out null DN before
                    // calling, but connections passed in from DropCallThread are not checked, so a
                    // null DN ends up in the catch and returns only the text built so far.
                    Properties += "; con.DN.Number: " + con.DN.Number;
                    if (con.ExternalParty != null)
                        Properties += "; con.ExternalParty: " + con.ExternalParty;
                    if (con.InternalParty != null && con.InternalParty.Number != null)
                        Properties += "; con.InternalParty: " + con.InternalParty.Number;
                    Properties += "; con.DN.ActualTypeName: " + con.DN.ActualTypeName;
                    Properties += "; con.CallConnectionID: " + con.CallConnectionID;
                    Properties += "; con.Status: " + con.Status;
                    Properties += "; con.IsInbound: " + con.IsInbound;
                    Properties += Environment.NewLine;

                }
            }
            catch (Exception ex)
            {
                // Written to the static Serilog logger as well as Applog, so the error is recorded
                // in both sinks.
                Serilog.Log.Error($"Method: PrepareConnectionProperties(),ERROR: '{ex.Message}'");
                ServiceLibrary.Applog.WriteError($"Method: PrepareConnectionProperties(),  ERROR: '{ex.Message}'");
            }
            return Properties;
        }
    }
}
