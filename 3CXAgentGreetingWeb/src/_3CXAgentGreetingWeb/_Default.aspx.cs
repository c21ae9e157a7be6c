/*
 * Runs the greeting page, where a logged-in agent records named audio greetings and ties each one
 * to a queue and an IVR number on the phone system. Grid edits reach sdsCode_Inserting and
 * sdsCode_Updating before the SQL runs. Those handlers first copy the chosen recording into the
 * prompts folder as "name_extension.wav" through CopyRecordingToPrompt. They then use the Check*
 * count queries and the relay client to decide whether to create or re-create the IVR, and they
 * cancel the command when a number clashes. Play and DeleteAudioFile find a recording's stored
 * file "extension_id.wav" through the AgentAudio row id. Most calls to Global.rsClient block on
 * Task.Run(...).Result, and results reach the user through DialogShow.
 */
namespace _3CXAgentGreetingWeb
{
    using System;
    using DevExpress.Web;
    using _3CXAgentGreeting.Shared;
    using System.Data.SqlClient;
    using System.Data;
    using System.IO;
    using DevExpress.Web.Rendering;
    using System.Web.UI.WebControls;
    using System.Configuration;
    using RelayServices.Data.TcxClones;
    using System.Collections.Generic;
    using FenriTia.Common;
    using FenriTia.Media;
    using FenriTia.Logging;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class _Default : System.Web.UI.Page
    {

        /// <summary>
        /// One logger held in a static field, so every request and every page instance writes
        /// through the same object.
        /// </summary>
        public static FenriTiaLogger AppLog = new FenriTiaLogger("Agent Greeting Web", true);

        /// <summary>
        /// Typed as dynamic, so member calls such as DownloadAudioFileFromCFD and SaveToLocalPath
        /// are bound only at run time and are not checked when the code is compiled.
        /// </summary>
        private dynamic relayClient;
        /// <summary>
        /// Runs on every request and postback; only the first GET fills the cached prompt path,
        /// while the warning label is set each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every request, postbacks too, is checked; the redirect ends it, so no handler runs.
            if (AuthLevel.Level() == AuthLevel.NotLoggedIn)
            {
                Response.Redirect("~/Login.aspx", true);
            }
            try
            {
                // Postbacks skip the lookup, because MySettings.PromptPath holds its value between
                // requests once it has been filled.
                if (!IsPostBack)
                {
                    if (string.IsNullOrEmpty(MySettings.PromptPath))
                    {
                        // Wrapping the relay call in Task.Run and reading .Result blocks the
                        // request thread until the path arrives. The path is later put in front of
                        // prompt file names to measure their duration.
                        MySettings.PromptPath = Task.Run(() => Global.rsClient.GetPromptsPath()).Result;
                    }
                }
                // Set outside the IsPostBack check, so the text is present after every postback as
                // well.
                lblPublishWarning.Text = "Warning! Please reload the page after creating audio recording.";
            }
            catch (Exception ex)
            {
                // Any failure in the prompt path lookup is only logged, through Global.AppLog
                // rather than this page's AppLog, and the page still renders.
                Global.AppLog.WriteError(ex, "");
            }
        }

        /// <summary>
        /// Returns the Number of each IVR the relay reports. The list is empty when
        /// MySettings.UseCoreRelay is false or when the relay returns null.
        /// </summary>
        public List<string> GetIVRExtensions()
        {
            List<string> IVRExtensions = new List<string>();

            if (MySettings.UseCoreRelay)
            {
                List<IVR> allIvrs = Task.Run(() => Global.rsClient.GetIVRs(3)).Result;
                if (allIvrs != null)
                {
                    foreach (var item in allIvrs)
                    {
                        IVRExtensions.Add(item.Number);
                    }
                }

            }

            return IVRExtensions;

        }

        protected void sdsCode_Inserting(object sender, SqlDataSourceCommandEventArgs e)
        {
            int duration = 0;
            // The parameters are read by position in the data source's command: 0 extension, 1
            // queue, 2 file name, 3 IVR, 5 active. Reordering the parameters in the markup would
            // change what these variables hold.
            string strextension = Convert.ToString(e.Command.Parameters[0].Value);
            string queue = Convert.ToString(e.Command.Parameters[1].Value);
            string fileName = Convert.ToString(e.Command.Parameters[2].Value);
            string ivr = Convert.ToString(e.Command.Parameters[3].Value);
            // Always "60", whatever the row holds; it is passed as both of the last two arguments
            // of CreateIVR.
            string strduration = "60";
            string active = Convert.ToString(e.Command.Parameters[5].Value);

            // Runs before any validation, so the prompt file is copied even when the insert is
            // later cancelled.
            CopyRecordingToPrompt(fileName, strextension);

            IVR ivrDetails = Task.Run(() => Global.rsClient.GetIVR(ivr)).Result;

            if (ivrDetails != null)
            {
                // A non-empty Number means the relay found this IVR on the phone system, so the
                // same number cannot be created again.
                if (ivrDetails.Number != null && ivrDetails.Number != "")
                {
                    DialogShow("IVR already existed in 3CX Management Console, Please Choose another IVR Number", "WARNING", "Exclaim.png", 350);
                    e.Cancel = true;
                    return;
                }
            }

            // Counts local AgentSettings rows with this exact queue and IVR; any match cancels the
            // insert.
            int existingRows = CheckQueueNumberOrIvrNumber(queue, ivr);
            if (existingRows <= 0)
            {

                // The prompt name "fileName_extension.wav" (for example "Welcome_101.wav") must
                // match the name CopyRecordingToPrompt uploads under, or the IVR would point at a
                // missing prompt.
                ivrDetails = Task.Run(() => Global.rsClient.CreateIVR(ivr, ivr, fileName + "_" + strextension + ".wav", "", strduration, strduration)).Result;
                if (!(string.IsNullOrEmpty(ivrDetails.PromptFilename)))
                {

                    // FileWavDuration returns text that TimeSpan.Parse reads. A returned
                    // "00:00:05.5" becomes 5500 milliseconds, which Convert.ToInt32 then truncates
                    // to a whole number.
                    duration = Convert.ToInt32(TimeSpan.Parse(Task.Run(() => Global.rsClient.FileWavDuration(MySettings.PromptPath + ivrDetails.PromptFilename)).Result).TotalMilliseconds);
                }
                else
                {
                    duration = 0;
                }
                // Replaces whatever the grid supplied for @Fileduration, so the stored duration is
                // the measured one, or 0 when the IVR reports no prompt file.
                e.Command.Parameters[e.Command.Parameters.IndexOf("@Fileduration")].Value = duration;
                DialogShow("Insert Completed Successfully", "Info", "info.png", 350);
            }
            else
            {
                // Reached when CheckQueueNumberOrIvrNumber counted at least one row; the command
                // is cancelled and no IVR is created.
                DialogShow("Queue Number/IVR Number already assoicated with another Queue, Please Choose another IVR Number", "WARNING", "Exclaim.png", 350);
                e.Cancel = true;
                return;
            }
        }




        /// <summary>
        /// Counts AgentSettings rows where both Queue and IVR equal the given values.
        /// </summary>
        private int CheckQueueNumberOrIvrNumber(string queue, string ivr)
        {

            int count = 0;

            try
            {


                string sql = "SELECT COUNT(*) " +

                    "FROM AgentSettings " +
                    "WHERE Queue=@queue and IVR=@ivr";
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@queue", SqlDbType.NVarChar).Value = queue;
                        cmd.Parameters.Add("@ivr", SqlDbType.NVarChar).Value = ivr;
                        conn.Open();
                        // COUNT(*) comes back from ExecuteScalar as a boxed int, so the direct
                        // cast works even when nothing matches (count 0).
                        count = (int)cmd.ExecuteScalar();
                        conn.Close();
                    }
                }

            }

            catch (Exception ex)
            {
                // On any database error the message is logged and 0 is returned, which callers
                // read the same as "no matching rows".
                AppLog.WriteError(ex.Message);
            }

            return count;
        }

        /// <summary>
        /// Counts AgentSettings rows for one queue under one extension; grid_RowInserting passes
        /// the session's login extension.
        /// </summary>
        private int CheckQueueNumber(string queue, string strextension)
        {

            int count = 0;

            try
            {

                string sql = "SELECT COUNT(*) " +
                    "FROM AgentSettings " +
                    "WHERE Queue=@queue and Extension=@Extension";
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@queue", SqlDbType.NVarChar).Value = queue;
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;


                        conn.Open();
                        count = (int)cmd.ExecuteScalar();
                        conn.Close();
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError(ex.Message);
            }

            return count;
        }

        /// <summary>
        /// Counts rows using this IVR under any queue or extension; sdsCode_Updating uses it to
        /// tell a known IVR from a new one.
        /// </summary>
        private int CheckIvrNumber(string ivr)
        {

            int count = 0;

            try
            {

                string sql = "SELECT COUNT(*) " +
                    "FROM AgentSettings " +
                    "WHERE IVR=@ivr";
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@ivr", SqlDbType.NVarChar).Value = ivr;
                        conn.Open();
                        count = (int)cmd.ExecuteScalar();
                        conn.Close();
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError(ex.Message);
            }

            return count;
        }

        /// <summary>
        /// Counts rows where queue, IVR and extension all match. A non-zero result means the IVR
        /// already belongs to this very row's combination.
        /// </summary>
        private int CheckQueueNumberAndIvrNumberWithExtension(string Queue, string IVR, string Extension)
        {

            int count = 0;

            try
            {

                string sql = "SELECT COUNT(*) " +
                    "FROM AgentSettings " +
                    "WHERE Queue=@Queue and  IVR=@IVR and Extension=@Extension ";
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@IVR", SqlDbType.NVarChar).Value = IVR;
                        cmd.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = Queue;
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = Extension;




                        conn.Open();
                        count = (int)cmd.ExecuteScalar();
                        conn.Close();
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError(ex.Message);
            }

            return count;
        }





        /// <summary>
        /// Puts a stored recording into the prompts folder under the name "filename_extension.wav".
        /// It finds the AgentAudio Id for the name, clears old temp files for the extension and
        /// downloads "extension_Id.wav" into Temp. Only after a successful download does it upload
        /// the file to Global.PromptsPath with the prompt name. All errors are logged and
        /// swallowed, so callers carry on either way.
        /// </summary>
        private void CopyRecordingToPrompt(string filename, string strextension)
        {

            try
            {
                // The target name is built from grid input, so it is checked as a single plain
                // file name before any database or file work; a bad name only logs and returns.
                if (!IsPlainFileName(filename + "_" + strextension + ".wav"))
                {
                    AppLog.WriteError("CopyRecordingToPrompt : invalid file name " + filename + "_" + strextension);
                    return;
                }
                using SqlConnection _conn = new SqlConnection(MySettings.ConnectionString);
                _conn.Open();
                string _sql = "SELECT  [Id] FROM AgentAudio WHERE Filename = @Filename and Extension = @Extension ";
                using SqlCommand _cmd = new SqlCommand(_sql, _conn);
                _cmd.CommandType = CommandType.Text;
                _cmd.Parameters.Add("Filename", SqlDbType.VarChar).Value = filename;
                _cmd.Parameters.Add("Extension", SqlDbType.VarChar).Value = strextension;

                // Convert.ToInt32 turns a null scalar (no matching row) into 0, so a missing
                // recording leads to a download of "extension_0.wav".
                int Id = Convert.ToInt32(_cmd.ExecuteScalar());

                // Temp sits under the site's own folder and is created on first use.
                string tempPath = Server.MapPath(".\\Temp");
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                string sourcePath = String.Empty;
                // Deletes earlier temp files for this extension, e.g. "101_*" for extension 101. A
                // file that cannot be deleted is skipped silently.
                foreach (FileInfo f in new DirectoryInfo(@tempPath).GetFiles(string.Format("{0}_*", strextension)))
                {
                    try
                    {
                        f.Delete();
                    }
                    catch
                    {
                    }
                }
                // Stored recordings are named by extension and AgentAudio Id, e.g. "101_7.wav"
                // under Global.DestinationPath.
                sourcePath = Global.DestinationPath + strextension + "_" + Id.ToString() + ".wav";
                // FileDownload returns whether the file arrived; Global.PathType is placed between
                // the Temp folder and the file name.
                var result = Task.Run(() => Global.rsClient.FileDownload(sourcePath, tempPath + Global.PathType + strextension + "_" + Id.ToString() + ".wav", "audio/wav")).Result;
                if (result)
                {
                    // Upload happens only when the download succeeded, and the upload is waited on
                    // before the method returns.
                    Task.Run(() => Global.rsClient.UploadFile(tempPath + "/" + strextension + "_" + Id.ToString() + ".wav", Global.PromptsPath + filename + "_" + strextension + ".wav", true, true)).Wait();
                }
            }
            catch (Exception ex)
            {
                AppLog.WriteError("CopyRecordingToPrompt :" + ex.Message);
            }
        }


        /// <summary>
        /// True only for a non-empty name with no invalid file-name characters and no forward or
        /// back slash, so the name stays one path segment.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.IndexOf('/') < 0
                && name.IndexOf('\\') < 0;
        }

        /// <summary>
        /// Runs before the grid's update SQL. It also copies the recording first, then branches on
        /// whether the IVR number already appears in AgentSettings. If it does, the IVR is rebuilt
        /// only when it belongs to this same queue and extension. If it does not, the IVR is
        /// created only when the phone system lacks it too.
        /// </summary>
        protected void sdsCode_Updating(object sender, SqlDataSourceCommandEventArgs e)
        {
            int duration;
            string strextension = e.Command.Parameters[0].Value.ToString();
            string queue = e.Command.Parameters[1].Value.ToString();
            string fileName = e.Command.Parameters[2].Value.ToString();
            string ivr = e.Command.Parameters[3].Value.ToString();
            string strduration = "60";
            string active = e.Command.Parameters[5].Value.ToString();
            CopyRecordingToPrompt(fileName, strextension);
            // A count above zero means some local row already uses this IVR number.
            int count = CheckIvrNumber(ivr);
            if (count > 0)
            {
                // Only a row with the same queue, IVR and extension may keep the number; any other
                // owner cancels the update.
                count = CheckQueueNumberAndIvrNumberWithExtension(queue, ivr, strextension);
                if (count > 0)
                {


                    // The existing IVR is deleted and, three seconds later, created again under
                    // the same number with the new prompt file.
                    Task.Run(() => Global.rsClient.DeleteIVR(ivr)).Wait();
                    Thread.Sleep(3000);
                    IVR ivrDetails = Task.Run(() => Global.rsClient.CreateIVR(ivr, ivr, fileName + "_" + strextension + ".wav", "", strduration, strduration)).Result;
                    if (!(string.IsNullOrEmpty(ivrDetails.PromptFilename)))
                    {

                        duration = Convert.ToInt32(TimeSpan.Parse(Task.Run(() => Global.rsClient.FileWavDuration(MySettings.PromptPath + ivrDetails.PromptFilename)).Result).TotalMilliseconds);
                    }
                    else
                    {
                        duration = 0;
                    }
                    // As in the insert path, the measured duration replaces the submitted
                    // @Fileduration; 0 when no prompt file is reported.
                    e.Command.Parameters[e.Command.Parameters.IndexOf("@Fileduration")].Value = duration;
                    DialogShow("Update Completed Successfully", "Info", "info.png", 350);
                }
                else
                {
                    DialogShow("IVR already assoicated with another Queue, Please Choose another IVR Number", "WARNING", "Exclaim.png", 350);
                    e.Cancel = true;
                    return;
                }

            }
            else
            {

                // The IVR is new to the local table, so the phone system is asked whether the
                // number is already in use there.
                IVR ivrDetails = Task.Run(() => Global.rsClient.GetIVR(ivr)).Result;

                if (ivrDetails != null && ivrDetails.Number != null && ivrDetails.Number != "")
                {
                    DialogShow("IVR already existed in 3CX Management Console, Please Choose another one", "WARNING", "Exclaim.png", 350);
                    e.Cancel = true;
                    return;
                }
                // In this branch the IVR is created without measuring a duration, and
                // @Fileduration keeps the value from the grid.
                Task.Run(() => Global.rsClient.CreateIVR(ivr, ivr, fileName + "_" + strextension + ".wav", "", strduration, strduration)).Wait();
                DialogShow("Update Completed Successfully", "Info", "info.png", 350);
            }

        }


        /// <summary>
        /// Looks up the AgentAudio Id for an extension and file name; returns 0 when no row matches
        /// or the query fails.
        /// </summary>
        private int GetVoicemailId(string strextension, string FileName)
        {

            int VoicemailId = 0;

            try
            {

                string sql = "SELECT Id " +
                    "FROM AgentAudio " +
                    "WHERE Extension = @Extension AND FileName = @FileName";

                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = FileName;

                        conn.Open();

                        var result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            VoicemailId = Convert.ToInt32(result);
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError(ex.Message);
            }

            return VoicemailId;
        }


        /// <summary>
        /// Returns the FileName of the AgentSettings row with this Id, or an empty string when no
        /// row matches or the query fails.
        /// </summary>
        private string GetFilename(int Id)
        {

            string FileName = string.Empty;

            try
            {

                string sql = "SELECT  FileName " +
                    "FROM AgentSettings " +
                    "WHERE Id = @Id ";

                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Id;
                        conn.Open();

                        var result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            FileName = Convert.ToString(result);
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError(ex.Message);
            }

            return FileName;
        }

        /// <summary>
        /// Fills the shared message popup (header, width, text and an icon under ~/Images/) and
        /// marks it to open.
        /// </summary>
        protected void DialogShow(string BodyText, string HeaderText = "", string Icon = "Info.png", int width = 350)
        {
            try
            {
                pcMsgBox.HeaderText = HeaderText;
                pcMsgBox.Width = width;
                lblMsg.Text = BodyText;
                iIcon.ImageUrl = "~/Images/" + Icon;
                pcMsgBox.ShowOnPageLoad = true;
                // Refreshing the update panel makes the popup appear after an asynchronous
                // postback as well as a full one.
                upMsgBox.Update();

            }
            catch (Exception ex)
            {
                AppLog.WriteError("Method: DialogShow, ERROR: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies a downloaded wav in TempPath to a new per-session temp wav, then converts that
        /// copy to an mp3 alongside it. Both temp names are kept in Session["wavtemp"] and
        /// Session["mp3temp"]. A missing source file does nothing, and errors go to the dialog.
        /// </summary>
        private void WavToMP3(string TempPath, string FileName)
        {
            try
            {
                FileName = Path.Combine(TempPath, FileName);

                // Names use the login extension and the current tick count, e.g.
                // "101_638400000000000000.mp3", with the wav copy given the same base name.
                string mp3Temp = Session["LoginExt"].ToString() + "_" + DateTime.Now.Ticks.ToString() + ".mp3";
                string wavTemp = Path.ChangeExtension(mp3Temp, ".wav");
                Session["mp3temp"] = mp3Temp;
                Session["wavtemp"] = wavTemp;

                mp3Temp = Path.Combine(TempPath, mp3Temp);
                wavTemp = Path.Combine(TempPath, wavTemp);

                // The one-second sleeps are placed on either side of the conversion.
                if (File.Exists(FileName))
                {
                    File.Copy(FileName, wavTemp, true);
                    Thread.Sleep(1000);
                    AudioUtils audioUtils = new AudioUtils();
                    audioUtils.WaveToMP3(wavTemp, mp3Temp, 128, 10);
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                // Unlike most methods here, the exception text is shown to the user rather than
                // written to the log.
                string message = "Error copying temporary recordings";
                DialogShow(message + Environment.NewLine + Environment.NewLine + ex.Message, "Error", "Error.png", 350);
            }
        }

        /// <summary>
        /// Handles the grid's custom buttons by ButtonID. Queue, Filename and Extension are read
        /// from the clicked row by its visible index.
        /// </summary>
        protected void grid_CustomButtonCallback(object sender, ASPxGridViewCustomButtonCallbackEventArgs e)
        {
            object queue = (sender as ASPxGridView).GetRowValues(e.VisibleIndex, new string[] { "Queue" });
            object fileName = (sender as ASPxGridView).GetRowValues(e.VisibleIndex, new string[] { "Filename" });
            object extension = (sender as ASPxGridView).GetRowValues(e.VisibleIndex, new string[] { "Extension" });
            if ((e.ButtonID == "btnPlay"))
            {

                Play(Convert.ToString(fileName));

            }

            if ((e.ButtonID == "btnRecord"))
            {

                RecordAudioFile(Convert.ToString(fileName), Convert.ToString(queue), Convert.ToString(extension));

            }

            if ((e.ButtonID == "btnDelete"))
            {
                // "Empty" is the file name that AgentSettingsIdBasedOnFileName writes into reset
                // rows, so that name cannot be deleted.
                if (Convert.ToString(fileName) == "Empty")
                {
                    DialogShow("Error: Cannot delete the Empty.wav .", "WARNING", "Exclaim.png", 350);
                    return;
                }
                // Delete runs in two steps: the settings and IVR reset with the AgentAudio row
                // removal comes first, then the stored files are removed.
                AgentSettingsIdBasedOnFileName(Convert.ToString(fileName), Convert.ToString(extension));
                DeleteAudioFile(Convert.ToString(fileName), Convert.ToString(queue), Convert.ToString(extension));
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each setting e.Cancel and showing its
        /// own message: four required fields, then the queue for this login extension, then the
        /// queue and IVR pair.
        /// </summary>
        protected void grid_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
            if (e.NewValues["Queue"] == null)
            {
                e.Cancel = true;
                DialogShow("Error: 'Queue' field should not be blank.", "WARNING", "Exclaim.png", 350);
                return;
            }
            if (e.NewValues["Filename"] == null)
            {
                e.Cancel = true;
                DialogShow("Error: 'Filename' field should not be blank.", "WARNING", "Exclaim.png", 350);
                return;
            }
            if (e.NewValues["IVR"] == null)
            {
                e.Cancel = true;
                DialogShow("Error: 'IVR' field should not be blank.", "WARNING", "Exclaim.png", 350);
                return;
            }
            if (e.NewValues["Active"] == null)
            {
                e.Cancel = true;
                DialogShow("Error: 'Active' field should not be null.", "WARNING", "Exclaim.png", 350);
                return;
            }

            // The queue is checked against the session's login extension, not an extension typed
            // into the row.
            if (CheckQueueNumber(Convert.ToString(e.NewValues["Queue"]), Session["LoginExt"].ToString()) > 0)
            {
                e.Cancel = true;
                DialogShow("Error: 'Queue' already existed.", "WARNING", "Exclaim.png", 350);
                return;
            }


            // Both values are already known to be non-null here, so ToString cannot throw.
            int existingRows = CheckQueueNumberOrIvrNumber(e.NewValues["Queue"].ToString(), e.NewValues["IVR"].ToString());
            if (existingRows > 0)
            {
                e.Cancel = true;
                DialogShow("Error: 'IVR' or Queue' already existed.", "WARNING", "Exclaim.png", 350);
                return;
            }
        }

        /// <summary>
        /// No validation is done here; the checks live in grid_RowInserting and the data source
        /// events.
        /// </summary>
        protected void grid_RowValidating(object sender, DevExpress.Web.Data.ASPxDataValidationEventArgs e)
        {

        }

        /// <summary>
        /// Plays a recording by name for the logged-in extension. It maps the name to
        /// "extension_Id.wav", fetches that file into Temp, converts it to mp3 and opens the player
        /// popup. An empty name or a missing file shows a message, and exceptions show their text.
        /// </summary>
        public void Play(string selectedValue)
        {
            try
            {

                if (selectedValue != "")
                {

                    string tempPath = Server.MapPath(".\\Temp");
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }

                    string strextension = Session["LoginExt"].ToString();
                    int VoicemailId = GetVoicemailId(strextension, selectedValue);
                    // With extension 101 and AgentAudio Id 7 the stored file name becomes
                    // "101_7.wav"; an unknown name gives Id 0, so "101_0.wav".
                    selectedValue = string.Format("{0}_{1}.wav", strextension, VoicemailId);

                    if (MySettings.UseCoreRelay)
                    {
                        // Temp files for this extension are cleared before the new download, so
                        // only the current recording is left for the extension.
                        foreach (FileInfo f in new DirectoryInfo(@tempPath).GetFiles(string.Format("{0}_*", strextension)))
                        {
                            try
                            {
                                f.Delete();
                            }
                            catch
                            {
                            }
                        }

                        // copy file from Core Node if not there in local
                        bool FileExist = Task.Run(() => Global.rsClient.FileDownload(Global.DestinationPath + selectedValue, tempPath + Global.PathType + selectedValue, "audio/wav")).Result;
                        // FileDownload's result decides between opening the player and reporting
                        // that the file is missing.
                        if (FileExist)
                        {
                            WavToMP3(tempPath, selectedValue);
                            popup.ShowOnPageLoad = true;
                            upPopup.Update();
                        }

                        else
                        {
                            DialogShow("Audio File not existing in the directory", "Info", "info.png", 350);
                            return;
                        }
                    }
                    else
                    {
                        // When the core relay is off, the file comes from relayClient under the
                        // "AutoVoicemail" name, and a null result is treated as not found.
                        dynamic result = relayClient.DownloadAudioFileFromCFD("AutoVoicemail", selectedValue);
                        if (result != null)
                        {
                            foreach (FileInfo f in new DirectoryInfo(@tempPath).GetFiles(string.Format("{0}_*", strextension)))
                            {
                                try
                                {
                                    f.Delete();
                                }
                                catch
                                {
                                }
                            }
                            // Temp is cleared only after a result came back, then the result is
                            // written into Temp before conversion.
                            result.SaveToLocalPath(tempPath, true);

                            WavToMP3(tempPath, selectedValue);
                            popup.ShowOnPageLoad = true;
                            upPopup.Update();
                        }

                        else
                        {
                            DialogShow("Audio File not existing in the directory", "Info", "info.png", 350);
                            return;
                        }

                    }

                }
                else
                {
                    DialogShow("Please select a file to play", "Info", "info.png", 350);
                }


            }
            catch (Exception ex)
            {
                DialogShow(ex.Message, "ERROR", "Error.png", 350);
            }
        }

        /// <summary>
        /// Removes a recording's stored files for the session's login extension through the relay.
        /// The file in Global.DestinationPath is removed first, and only if that succeeds is the
        /// copy under Global.PromptsPath removed. The page then reloads. Nothing is removed when
        /// MySettings.UseCoreRelay is false.
        /// </summary>
        public void DeleteAudioFile(string selectedValue, string Queue, string Extension)
        {
            bool response = false;
            try
            {
                // An empty name and a whitespace-only name both end in the same "Please Select"
                // message.
                if (selectedValue.Length > 0)
                {
                    if (!string.IsNullOrWhiteSpace(selectedValue))
                    {
                        string extension = Session["LoginExt"].ToString();
                        int VoicemailId = GetVoicemailId(extension, selectedValue);
                        // Rebuilds the stored name "extension_Id.wav" from the AgentAudio Id, as
                        // Play does.
                        string filename = string.Format("{0}_{1}.wav", extension, VoicemailId);

                        if (MySettings.UseCoreRelay)
                        {
                            // Delete File from Core Node
                            response = Task.Run(() => Global.rsClient.DeleteTempFile(Global.DestinationPath + filename)).Result;
                            if (response)
                            {
                                response = Task.Run(() => Global.rsClient.DeleteTempFile(Global.PromptsPath + filename)).Result;
                                // Reloading the same URL makes the grid show the data as it stands
                                // after the removal.
                                Response.Redirect(Request.RawUrl);
                            }
                        }
                    }
                    else
                    {
                        DialogShow("Please Select a file to delete", "Error", "Error.png", 350);
                    }
                }
                else
                {
                    DialogShow("Please Select a file to delete", "Error", "Error.png", 350);
                }

            }
            catch (Exception ex)
            {
                AppLog.WriteError("Method: DeleteCallLog, ERROR: " + ex.Message);
            }
        }

        /// <summary>
        /// Only opens the recording-name popup; the actual recording starts from
        /// btnRecordMessage_Click.
        /// </summary>
        public void RecordAudioFile(string selectedValue, string Queue, string Extension)
        {
            pcFileName.ShowOnPageLoad = true;
            upFileName.Update();
        }

        /// <summary>
        /// Inserts an AgentAudio row and reads back its new Id through OUTPUT INSERTED.Id; returns
        /// 0 when the insert fails.
        /// </summary>
        private int CreateVoicemail(string strextension, string fileName)
        {

            int VoicemailId = 0;

            try
            {

                string sql = "INSERT INTO AgentAudio ([Extension], [FileName]) OUTPUT INSERTED.Id " +
                    "VALUES (@Extension, @FileName)";

                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = fileName;

                        conn.Open();

                        var result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            VoicemailId = Convert.ToInt32(result);
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError("Method: CreateCallLog, ERROR: " + ex.Message);
            }

            return VoicemailId;
        }

        /// <summary>
        /// Asks SQL Server for a BIT showing whether the extension already has a recording with
        /// this name. On error it shows the message and returns false.
        /// </summary>
        private bool IsAudioFileExisted(string strextension, string FileName)
        {

            bool isExisted = false;

            try
            {

                string sql = "SELECT CASE WHEN EXISTS (SELECT 1 FROM AgentAudio WHERE [Extension] = @Extension AND [FileName] = @FileName) THEN CAST (1 AS BIT) ELSE CAST (0 AS BIT) END";

                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = FileName;

                        conn.Open();
                        isExisted = (bool)cmd.ExecuteScalar();
                    }
                }

            }

            catch (Exception ex)
            {
                AppLog.WriteError("Method: IsAudioFileExisted, ERROR: " + ex.Message);
                DialogShow(ex.Message, "Error", "Error.png", 350);
            }

            return isExisted;
        }

        /// <summary>
        /// Starts a new recording from the name popup. It checks the relay's SQL connection and, on
        /// a non-Windows server, folder permissions. It then validates the name, adds the
        /// AgentAudio row, asks the relay to call the extension through the "AgentGreeting" call
        /// flow, and reloads the page.
        /// </summary>
        protected void btnRecordMessage_Click(object sender, EventArgs e)
        {
            bool permissionflag = false;
            // The relay must answer exactly "success"; any other text is added to the error shown.
            var verifyConnection = Task.Run(() => Global.rsClient.TestSqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString)).Result;
            if (verifyConnection != "success")
            {
                DialogShow("Error:Unsucessfull Install, SQL connection not able to access your 3CX machine..Record message failed " + verifyConnection, "ERROR", "Exclaim.png", 350);
                return;
            }
            string operatingsystem = Task.Run(() => Global.rsClient.GetServerOperatingSystem()).Result;
            // Any answer other than "WINDOWS" is handled as a Linux server, and two fixed prompt
            // folders are given permissions.
            if (operatingsystem != "WINDOWS")
            {
                // The first call applies "-R 775 *" to the Callflows folder; the second applies
                // "775" to its agentgreeting subfolder, and a false result from either stops here.
                permissionflag = Task.Run(() => Global.rsClient.SetLinuxFolderPermissions("/var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/Callflows", "-R 775 *")).Result;

                if (!permissionflag)
                {
                    DialogShow("Error:Please give permission to pth /var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/Callflows on 3CX server " + permissionflag.ToString(), "ERROR", "Exclaim.png", 350);
                    return;
                }

                permissionflag = Task.Run(() => Global.rsClient.SetLinuxFolderPermissions("/var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/Callflows/agentgreeting", "775")).Result;

                if (!permissionflag)
                {
                    DialogShow("Error:Please give permission to pth /var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/Callflows/agentgreeting on 3CX server " + permissionflag.ToString(), "ERROR", "Exclaim.png", 350);
                    return;
                }
            }


            // The popup is marked closed before validation, so it stays closed even when a later
            // check fails.
            pcFileName.ShowOnPageLoad = false;
            string fileName = ((ASPxTextBox)pcFileName.FindControl("txtDescription_inputs")).Text;
            string extension = Session["LoginExt"].ToString();

            if (string.IsNullOrEmpty(fileName))
            {
                DialogShow("New recording name should not be empty.", "Error", "Error.png", 350);
                return;
            }

            // Names are unique per extension; a duplicate stops before any row is inserted.
            if (IsAudioFileExisted(extension, fileName))
            {
                DialogShow("Recording name already exists. Please try another name", "Error", "Error.png", 350);
                return;
            }

            // An Id of 0 means the insert failed, so no call is placed.
            int voicemailId = CreateVoicemail(extension, fileName);
            if (voicemailId == 0)
            {
                DialogShow("The recording could not be saved. Please try again.", "Error", "Error.png", 350);
                return;
            }
            string strvoicemailId = voicemailId.ToString();

            if (MySettings.UseCoreRelay)
            {
                // The call is placed only when a call flow named exactly "AgentGreeting" is in the
                // relay's list, and the loop stops at the first match.
                List<string> callFlows = Task.Run(() => Global.rsClient.GetAllCFDs()).Result;
                for (int i = 0; i <= callFlows.Count - 1; i++)
                {
                    if (callFlows[i] == "AgentGreeting")
                    {
                        Global.rsClient.MakeCall(extension, "AgentGreeting");
                        break;
                    }
                }

                ((ASPxTextBox)pcFileName.FindControl("txtDescription_inputs")).Text = string.Empty;
            }

            // Redirecting with endResponse true ends the request, so the reloaded page shows the
            // new recording in the grid.
            this.Page.Response.Redirect(this.Page.Request.Url.ToString(), true);


        }
        /// <summary>
        /// Detaches a recording from every AgentSettings row of this extension that uses it. Each
        /// IVR is re-created with "Empty.wav", and those rows are set to Filename 'Empty' with
        /// duration 0. The AgentAudio row is then deleted. Errors are only logged, so partial
        /// changes can remain.
        /// </summary>
        private void AgentSettingsIdBasedOnFileName(string fileName, string strextension)
        {
            string queue = string.Empty;
            string id = string.Empty;
            try
            {
                string sql = "SELECT * FROM AgentSettings WHERE Filename=@FileName AND Extension=@Extension";
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        DataTable _dataTable = new DataTable();
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = fileName;
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        // SqlDataAdapter.Fill opens the closed connection itself and closes it
                        // again, which is why later steps call Open explicitly.
                        da.Fill(_dataTable);
                        for (int i = 0; i <= _dataTable.Rows.Count - 1; i++)
                        {

                            // Each IVR is deleted and, after a two-second pause, created again
                            // with the same number and name, using the row's Duration for both
                            // timing arguments.
                            Task.Run(() => Global.rsClient.DeleteIVR(_dataTable.Rows[i]["IVR"].ToString())).Wait();
                            Thread.Sleep(2000);
                            Task.Run(() => Global.rsClient.CreateIVR(_dataTable.Rows[i]["IVR"].ToString(), _dataTable.Rows[i]["IVR"].ToString(), "Empty.wav", "", _dataTable.Rows[i]["Duration"].ToString(), _dataTable.Rows[i]["Duration"].ToString())).Wait();
                            // Builds a comma-separated list of row Ids, e.g. "4,9" for two
                            // matching rows.
                            if (!string.IsNullOrWhiteSpace(id))
                            {
                                id = id + "," + _dataTable.Rows[i]["Id"].ToString();
                            }
                            else
                            {
                                id = _dataTable.Rows[i]["Id"].ToString();
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(id))
                        {
                            cmd.Parameters.Clear();
                            // Each Id becomes its own parameter, so for "4,9" the command reads
                            // "WHERE ID IN (@Id0,@Id1)" with the values 4 and 9 passed as ints.
                            string[] ids = id.Split(',');
                            string[] idParams = new string[ids.Length];
                            for (int j = 0; j < ids.Length; j++)
                            {
                                idParams[j] = "@Id" + j.ToString();
                                cmd.Parameters.Add(idParams[j], SqlDbType.Int).Value = Convert.ToInt32(ids[j]);
                            }
                            cmd.CommandText = "UPDATE  AgentSettings SET Filename='Empty',FileDuration=0 WHERE ID IN (" + string.Join(",", idParams) + ")";
                            conn.Open();
                            cmd.ExecuteNonQuery();
                            conn.Close();

                        }
                        // The same command is reused with fresh parameters to remove the
                        // AgentAudio row, even when no settings rows matched.
                        cmd.CommandText = "DELETE FROM AgentAudio WHERE Extension=@Extension AND FileName=@FileName ";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = fileName;
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        conn.Open();
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }




                // The original select is run again on a new connection, and its table becomes the
                // grid's DataSource.
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        DataTable _dataTable = new DataTable();
                        cmd.Parameters.Add("@FileName", SqlDbType.NVarChar).Value = fileName;
                        cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = strextension;
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(_dataTable);
                        grid.DataSource = _dataTable;
                    }
                }

            }
            catch (Exception ex)
            {
                AppLog.WriteError("AgentSettingsIdBasedOnFileName, ERROR: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs before the delete SQL executes and never cancels it, so the success message is set
        /// before the delete has run.
        /// </summary>
        protected void sdsCode_Deleting(object sender, SqlDataSourceCommandEventArgs e)
        {
            DialogShow("Delete Completed Successfully", "Info", "info.png", 350);
        }

        /// <summary>
        /// Does nothing, so row deletes go straight to the data source.
        /// </summary>
        protected void grid_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
        }



    }
}
