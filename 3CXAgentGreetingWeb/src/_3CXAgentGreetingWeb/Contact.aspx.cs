/*
 * Lets a logged-in user manage voice greetings for the extension held in Session["LoginExt"]. Each
 * greeting is an AgentAudio row (extension, user-chosen name, identity Id), and its audio lives on
 * the phone system as "<extension>_<Id>.wav" under Callflows/agentgreeting. That file is reached
 * through Global.rsClient when MySettings.UseCoreRelay is set, and through the relayClient field
 * otherwise. A greeting is added by an upload (save, insert row, rename, push to the server) or by
 * recording (insert row, write an ActiveCalls row, call the AgentGreeting call flow). Play
 * downloads the file into a Temp folder and converts it to MP3 for a popup, and delete removes the
 * remote file before the row; failures are logged through AppLog and shown through DialogShow.
 */
using _3CXAgentGreeting.Shared;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using DevExpress.Web;
using FenriTia.Logging;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Configuration;

using System.Linq;
using System.Data;
using System.IO;
using FenriTia.Media;
using System.Threading;
using RelayServices.Data.TcxClones;

namespace _3CXAgentGreetingWeb
{
    public partial class Contact : Page
    {
        /// <summary>
        /// Static, so one logger is shared by every request and page instance.
        /// </summary>
        public static FenriTiaLogger AppLog = new FenriTiaLogger("Agent Greeting Web", true);
        /// <summary>
        /// Declared dynamic, so calls on it are bound at run time; it is used only on the branches
        /// where MySettings.UseCoreRelay is false.
        /// </summary>
        private dynamic relayClient = null;
        /// <summary>
        /// Holds the result of the last remote delete; a new page object is built for each request,
        /// so the value does not carry between requests.
        /// </summary>
        private bool fileDeleted;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Grid colours are applied on every request, before the login check.
            CommonGridColors.CommonGridColor(gvAudioFiles);
            // Every request, postbacks too, is checked; the redirect ends it, so no handler runs.
            if (AuthLevel.Level() == AuthLevel.NotLoggedIn)
            {
                Response.Redirect("~/Login.aspx", true);
            }
            try
            {
                // The list is loaded only on the first GET; handlers that change the data call
                // LoadAudioList themselves.
                if (!IsPostBack)
                {
                    if (Session["LoginExt"] != null)
                    {
                        LoadAudioList(Session["LoginExt"].ToString());
                    }
                    else
                    {
                        
                      
                        // endResponse is false here, so the request keeps running and the
                        // LastFileConverted step below still executes.
                        Response.Redirect("~/Login.aspx", false);
                    }
                }

                // Any value stored under this session key is copied into lblFileName on every
                // request, postbacks included.
                if(Session["LastFileConverted"] != null)
                {
                    lblFileName.Text = Session["LastFileConverted"].ToString();
                }




            }
            catch (Exception ex)
            {

                AppLog.WriteError("Error in Page Load " + ex.Message);
                // The raw exception message is shown to the user as well as logged.
                DialogShow(ex.Message, "Error", "Error.png", 350);
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Opens the popup that asks for a new recording name; btnRecordMessage_Click reads it
            // back.
            pcFileName.ShowOnPageLoad = true;
            // The update panel must be refreshed so the popup appears after a partial postback.
            upFileName.Update();            
        } 

      
 

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the first selected row's FileName is used, even when several rows are
                // selected.
                if (gvAudioFiles.GetSelectedFieldValues("FileName").Count > 0)
                {
                    string _filename = gvAudioFiles.GetSelectedFieldValues("FileName")[0].ToString();
                    if (_filename.Length > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(_filename))
                        {
                            var Extension = Session["LoginExt"].ToString();
                            // Maps the user-visible name to the row Id, which is 0 if no row
                            // matches or the query fails; for extension "101" and Id 7 the remote
                            // name is "101_7.wav".
                            var id = GetVoicemailId(Extension, _filename);
                            var filename = string.Format("{0}_{1}.wav", Extension, id);
                            
                            if (MySettings.UseCoreRelay)
                            {
                                // Task.Run(...).Result blocks the request thread until the remote
                                // delete finishes; a failure arrives wrapped in an
                                // AggregateException and is handled by the catch below.
                                fileDeleted = Task.Run(() => Global.rsClient.DeleteTempAudioFileInCFDFolder(filename, "agentgreeting")).Result;
                            }
                            else
                            {
                                // The non-core branch passes the folder name "AutoVoicemail" to
                                // the same-named call.
                                fileDeleted = relayClient.DeleteTempAudioFileInCFDFolder(filename, "AutoVoicemail");
                            }
                            
                            // The row is removed only after the remote file is deleted; when the
                            // delete returns false nothing else happens and no message is shown.
                            if (fileDeleted)
                            {
                                // Matching on both name and extension keeps the delete to the
                                // caller's own rows.
                                string sql = "DELETE FROM  AgentAudio WHERE [FileName] = @FileName and [Extension] = @Extension";
                                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                                {
                                    using (SqlCommand command = new SqlCommand(sql, connection))
                                    {
                                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = Extension;
                                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = _filename;
                                        connection.Open();
                                        command.ExecuteNonQuery();
                                        // Reloads the grid from the table after the row is gone.
                                        LoadAudioList(Extension);
                                    }
                                }
                            }
                        }
                        else
                        {
                            DialogShow("Please Select a file to delete","Error","Error.png",350);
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

                // Any exception, including a missing session value, is logged and shown in the
                // popup.
                AppLog.WriteError("Method: DeleteCallLog, ERROR: " + ex.Message);
                DialogShow("Could not delete the recording: " + ex.Message, "Error", "Error.png", 350);
            }
        }

        protected void btnPlay_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvAudioFiles.GetSelectedFieldValues("FileName").Count > 0)
                {
                    string tempPath;
                    string promptPath = "";
                    // The grid shows the user's name for the recording, which has to be turned
                    // into the remote "<extension>_<Id>.wav" name.
                    string _filename = gvAudioFiles.GetSelectedFieldValues("FileName")[0].ToString();
                    if (_filename.Length > 0)
                    {
                        // The Temp folder sits beside this page and is created on first use.
                        tempPath = Server.MapPath(@".\Temp");
                        if (!Directory.Exists(tempPath))
                        {
                            Directory.CreateDirectory(tempPath);
                        }
                        var Extension = Session["LoginExt"].ToString();
                        var id = GetVoicemailId(Extension, _filename);
                        
                        
                       
                        
                        // _filename now holds the remote name rather than the display name; every
                        // later step uses it.
                        _filename = string.Format("{0}_{1}.wav", Extension, id);
                        if (MySettings.UseCoreRelay)
                        {
                            // The prompts root and server OS are asked for on every play, each
                            // blocking the request until answered.
                            promptPath = Task.Run(() => Global.rsClient.GetPromptsPath()).Result;
                            var serverOS = Task.Run(() => Global.rsClient.GetServerOperatingSystem()).Result;
                            bool fileDownloaded;
                            DirectoryInfo dirInfo = new DirectoryInfo(tempPath);
                            // Removes this extension's earlier temp files ("<ext>_*" matches both
                            // downloaded WAVs and converted MP3s); files that can't be deleted,
                            // for example while locked, are silently skipped.
                            foreach (FileInfo file in dirInfo.GetFiles(string.Format("{0}_*",Extension)))
                            {
                                try
                                {
                                    file.Delete();
                                }
                                catch
                                {

                                }
                                
                            }
                            // Only the exact string "WINDOWS" selects backslash paths; any other
                            // value uses forward slashes.
                            if (serverOS == "WINDOWS")
                            {
                                promptPath = promptPath + @"\Callflows\agentgreeting\" + _filename;
                                fileDownloaded = Task.Run(() => Global.rsClient.FileDownload(promptPath, tempPath + "\\" + _filename, "audio/wav")).Result;
                            }
                            else
                            {
                                promptPath = promptPath + "/Callflows/agentgreeting/" + _filename;
                                fileDownloaded = Task.Run(() => Global.rsClient.FileDownload(promptPath, tempPath + "/" + _filename, "audio/wav")).Result;
                            }
                            if (fileDownloaded)
                            {
                                // Converts the downloaded copy and records the MP3 name in Session
                                // before the player popup opens.
                                WavToMP3(tempPath, _filename);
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
                            // This branch receives an object for the recording and writes it into
                            // Temp itself with SaveToLocalPath.
                            var _recording = relayClient.DownloadAudioFileFromCFD("AutoVoicemail", _filename);
                            if (_recording != null)
                            {
                                DirectoryInfo dirInfo = new DirectoryInfo(tempPath);
                                foreach (FileInfo file in dirInfo.GetFiles(string.Format("{0}_*", Extension)))
                                {
                                    try
                                    {
                                        file.Delete();
                                    }
                                    catch
                                    {

                                    }

                                }
                                _recording.SaveToLocalPath(tempPath, true);
                                WavToMP3(tempPath, _filename);
                                popup.ShowOnPageLoad = true;
                                upPopup.Update();
                            }
                            else
                            {
                                // A null download means the file could not be fetched; the user is
                                // told and the method stops.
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
                else
                {
                    DialogShow("Please select a file to play", "Info", "info.png", 350);
                }
            }
            catch (Exception ex)
            {

                // Errors are shown but, unlike the other handlers, not logged.
                DialogShow(ex.Message, "ERROR", "Error.png", 350);
            }
        }

        private void WavToMP3(string TempPath, string FileName)
        {


            try
            {
                // FileName becomes the full path of the downloaded WAV in TempPath.
                FileName = Path.Combine(TempPath, FileName);

                // A unique name is built from the extension and the current tick count, e.g.
                // "101_638123456789.mp3"; the WAV copy gets the same stem, so both match the
                // "<ext>_*" cleanup on the next play.
                var mp3 = Session["LoginExt"].ToString() + "_" + DateTime.Now.Ticks.ToString() + ".mp3";
                var wav = Path.ChangeExtension(mp3, ".wav");

                // Session keeps only the bare file names, not the full paths.
                Session["mp3temp"] = mp3;
                Session["wavtemp"] = wav;

                mp3 = Path.Combine(TempPath, mp3);
                wav = Path.Combine(TempPath, wav);



                // If the download is missing nothing is converted, but the Session names set above
                // still point to the new names.
                if (File.Exists(FileName))
                {
                    // The download is copied to the unique WAV name, overwriting any file already
                    // there.
                    File.Copy(FileName, wav, true);

                    // Each of these fixed one-second pauses blocks the request thread, adding
                    // about two seconds to every play.
                    Thread.Sleep(1000);

                    AudioUtils audioUtils = new AudioUtils();
                    // AudioUtils writes the MP3 from the WAV copy.
                    audioUtils.WaveToMP3(wav, mp3, 128, 10);

                    Thread.Sleep(1000);

                }



            }
            catch (Exception ex)
            {
                string message = "Error copying temporary recordings";
                // The failure is shown but not logged.
                DialogShow(message + Environment.NewLine + Environment.NewLine + ex.Message, "Error", "Error.png", 350);
            }


        }

        private bool IsAudioFileExisted(string extension, string FileName)
        {
            // On a query error false is returned after the message is shown, so the caller treats
            // the name as free.
            bool isExisting = false;
            try
            {
                // The CASE EXISTS query always returns a single bit, so the cast to bool has a
                // value to work on.
                string sql = "SELECT CASE WHEN EXISTS (SELECT 1 FROM AgentAudio WHERE [Extension] = @Extension AND [FileName] = @FileName) THEN CAST (1 AS BIT) ELSE CAST (0 AS BIT) END";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = FileName;
                        connection.Open();
                        isExisting = (bool)command.ExecuteScalar();
                    }
                }

            }
            catch (Exception ex)
            {

                AppLog.WriteError("Method: IsAudioFileExisted, ERROR: " + ex.Message);
                DialogShow(ex.Message, "Error", "Error.png", 350);
            }
            return isExisting;
        }
        /// <summary>
        /// Inserts a recording row and returns its new identity; the caller builds the remote file
        /// name from it. It returns 0 when the insert fails, after logging it, and the callers stop
        /// there.
        /// </summary>
        private int CreateVoicemail(string extension, string fileName)
        {
            int voicemailId = 0;
            try
            {
                string sql = "INSERT INTO AgentAudio ([Extension], [FileName]) OUTPUT INSERTED.Id VALUES (@Extension, @FileName)";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = fileName;


                        connection.Open();
                        object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            voicemailId = Convert.ToInt32(result);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                AppLog.WriteError("Method: CreateCallLog, ERROR: " + ex.Message);
            }
            return voicemailId;
        }
        /// <summary>
        /// Renames a row's FileName, limited to rows owned by the session's extension;
        /// gvAudioFiles_BatchUpdate ignores the value returned.
        /// </summary>
        private int UpdateAudioFileName(int  audioFileId ,String fileName)
        {
            int ivrId = 0;
            try
            {
                string sql = "UPDATE AgentAudio SET [FileName] = @FileName WHERE Id = @Id AND [Extension] = @Extension";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                      
                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = fileName; 
                        command.Parameters.Add("@Id", System.Data.SqlDbType.BigInt).Value = audioFileId;
                        // The extension is taken from Session rather than a parameter, so a
                        // missing session value throws and is logged by the catch below.
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = Session["LoginExt"].ToString();


                        connection.Open();
                        // The UPDATE returns no columns, so ExecuteScalar gives null and ivrId
                        // stays 0.
                        object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            ivrId = Convert.ToInt32(result);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                AppLog.WriteError("Method: CreateCallLog, ERROR: " + ex.Message);
            }
            return ivrId;
        }

        /// <summary>
        /// Returns the Id for an extension and name, or 0 when no row matches or the query fails;
        /// with several matching rows ExecuteScalar uses the first row.
        /// </summary>
        private int GetVoicemailId(string extension, string FileName)
        {
            int voicemailId = 0;
            try
            {
                string sql = "SELECT Id FROM AgentAudio WHERE Extension = @Extension AND FileName = @FileName";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = FileName;


                        connection.Open();
                        object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            voicemailId = Convert.ToInt32(result);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                // Failures are only logged, so callers see 0 and build a name like "101_0.wav".
                AppLog.WriteError(ex.Message);
            }
            return voicemailId;
        }
        /// <summary>
        /// Adds a row that pairs an extension with a file reference; a null or empty callID is
        /// stored as database NULL.
        /// </summary>
        public void AddToActiveCalls(string extension, string fileName, string callID = "")
        {
            try
            {
                string sql = "INSERT INTO ActiveCalls ([Extension], [FileName], [CallID]) VALUES (@Extension, @FileName, @CallID)";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        command.Parameters.Add("@FileName", System.Data.SqlDbType.NVarChar).Value = fileName;
                        if (String.IsNullOrEmpty(callID))
                        {
                            command.Parameters.Add("@CallID", System.Data.SqlDbType.NVarChar).Value = DBNull.Value;
                        }
                        else
                        {
                            command.Parameters.Add("@CallID", System.Data.SqlDbType.NVarChar).Value = callID;
                        }
                         

                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {

                AppLog.WriteError("Method: CreateCallLog, ERROR: " + ex.Message);
            }

        }
        /// <summary>
        /// Removes every ActiveCalls row for the extension, not just one.
        /// </summary>
        public void DeleteFromActiveCalls(string extension)
        {
            try
            {
                string sql = "DELETE FROM  ActiveCalls WHERE [Extension] = @Extension";
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {

                AppLog.WriteError("Method: DeleteCallLog, ERROR: " + ex.Message);
            }
        }
        /// <summary>
        /// Queries the names stored for the extension into audioFiles, then resets the grid's
        /// DataSource and rebinds it.
        /// </summary>
        protected void LoadAudioList(string extension)
        {
            List<string> audioFiles = new List<string>();
            try
            {
                using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand myCommand = new SqlCommand("Select FileName from AgentAudio WHERE [Extension] = @Extension", myConnection))
                    {

                        myCommand.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = extension;
                        myConnection.Open();
                        using (SqlDataReader oReader = myCommand.ExecuteReader())
                        {
                            while (oReader.Read())
                            {
                                audioFiles.Add(oReader.GetValue(0).ToString());
                            }
                            gvAudioFiles.DataSource = null;
                            gvAudioFiles.DataBind();
                            // The explicit Close comes before the using blocks dispose the reader
                            // and connection.
                            myConnection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.WriteError("Method: LoadAudioList, ERROR: " + ex.Message);
                // Failures are shown to the user as well as logged.
                DialogShow(ex.Message, "Error", "Error.png", 350);
            }
        }

        /// <summary>
        /// Fills the shared message popup and refreshes its update panel; Icon is a file name under
        /// ~/Images/.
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
                upMsgBox.Update();
            }
            catch (Exception ex)
            {
                // A failure here is only logged and not rethrown, so callers carry on as if the
                // message had been shown.
                AppLog.WriteError("Method: DialogShow, ERROR: " + ex.Message);
            }
        }

        protected void btnRecordMessage_Click(object sender, EventArgs e)
        {
            // The name popup is closed before any validation, so error messages appear in the
            // message popup instead.
            pcFileName.ShowOnPageLoad = false;
            // The control is looked up by id inside the popup and cast; if it is missing this
            // throws, and the handler has no try block.
            string recordingName = ((ASPxTextBox)pcFileName.FindControl("txtDescription_inputs")).Text;
            var extension = Session["LoginExt"].ToString();
            // Only null or empty is rejected; a name made of spaces passes.
            if (String.IsNullOrEmpty(recordingName))
            {
               
                DialogShow("New recording name should not be empty.", "Error", "Error.png", 350);
                return;
            }
            // Names must be unique per extension; the same name under another extension is
            // allowed.
            if (IsAudioFileExisted(extension, recordingName))
            {
                DialogShow("Recording name already exists. Please try another name", "Error", "Error.png", 350);
                return;
            }

            var autoVoiceMailId = CreateVoicemail(extension, recordingName);
            // 0 is the failure value from CreateVoicemail, which has already logged the cause.
            if (autoVoiceMailId == 0)
            {
                DialogShow("The recording could not be saved. Please try again.", "Error", "Error.png", 350);
                return;
            }
            LoadAudioList(extension);
            // Clearing first and then inserting leaves the extension with a single row from this
            // page, which holds the new Id as text in FileName and a NULL CallID.
            DeleteFromActiveCalls(extension);
            AddToActiveCalls(extension, autoVoiceMailId.ToString(), String.Empty);
            if(MySettings.UseCoreRelay)
            {
                // The call is placed only if a call flow named exactly "AgentGreeting" exists; its
                // result is not checked.
                List<string> cfdNames = Task.Run(() => Global.rsClient.GetAllCFDs()).Result;
                for (int i = 0; i <= cfdNames.Count - 1; i++)
                {
                    if (cfdNames[i] == "AgentGreeting")
                    {
                        Global.rsClient.MakeCall(extension, "AgentGreeting");
                        
                        break;
                    }
                }
                ((ASPxTextBox)pcFileName.FindControl("txtDescription_inputs")).Text = string.Empty;
            }

        }

        protected void uc_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                // The upload is saved under ~/Uploads with its original base name and a ".wav"
                // ending, whatever format the upload really is.
                e.UploadedFile.SaveAs(MapPath("~/Uploads/" + Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + ".wav"));
                // The row's FileName is the upload's base name, e.g. "hello" for "hello.wav"; this
                // is the name shown in the grid.
                int audioFileId = CreateVoicemail(Session["LoginExt"].ToString(), Path.GetFileNameWithoutExtension(e.UploadedFile.FileName));
                if (audioFileId == 0)
                {
                    DialogShow("The recording could not be saved. Please try again.", "Error", "Error.png", 350);
                    return;
                }
                // The remote base name, e.g. "101_7" for extension 101 and Id 7.
                string audioFileName = Session["LoginExt"].ToString() + "_" + audioFileId.ToString();
                // Points to the same file saved above, resolved relative to the current request
                // path.
                string path = HttpContext.Current.Server.MapPath("Uploads\\" + Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + ".wav");
                // The local file is renamed to "<extension>_<row id>.wav", the same name form used
                // for delete and play. If the name is already taken the rename throws, and the
                // exception is logged and shown.
                Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(path, audioFileName + ".wav");
               
                if (MySettings.UseCoreRelay)
                {
                    List<string> cfdNames =  Task.Run(() => Global.rsClient.GetAllCFDs()).Result;
                    // Path of the file after the rename, i.e. "<extension>_<Id>.wav" in Uploads.
                    String filePath = MapPath(string.Format("Uploads/{0}", audioFileName + ".wav"));
                    string destinationFile = Path.GetFileName(filePath);
                    // The upload runs only when an "AgentGreeting" call flow exists; otherwise the
                    // renamed file stays in Uploads.
                    for (int i = 0; i <= cfdNames.Count-1; i++)
                    {
                        if (cfdNames[i] == "AgentGreeting")
                        {
                             // The subfolder is appended with no separator in front, so the
                             // returned prompts path must already end with one.
                             string destinationPath = Task.Run(() => Global.rsClient.GetPromptsPath()).Result;
                            var serverOS = Task.Run(() => Global.rsClient.GetServerOperatingSystem()).Result;
                            
                            bool fileUpload;
                            if (serverOS == "WINDOWS")
                            {
                                destinationPath = destinationPath + @"Callflows\agentgreeting\" + destinationFile;
                                fileUpload = Task.Run(() => Global.rsClient.UploadFile(filePath, destinationPath, true, true)).Result;
                            }
                            else
                            {
                                destinationPath = destinationPath + @"Callflows/agentgreeting/" + destinationFile;
                                fileUpload = Task.Run(() => Global.rsClient.UploadFile(filePath, destinationPath, true, true)).Result;
                            }
                            // On failure both the local file and the new row are kept; the user is
                            // warned and the method stops.
                            if (!fileUpload)
                            {
                                DialogShow("Could not upload audio file " + destinationFile, "WARNING", "Error.png", 350);
                                AppLog.WriteError("Could not upload audio file "+ destinationFile);
                                return;
                            }
                            // The local copy is deleted only after a successful upload.
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filePath);
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                AppLog.WriteError("FileUpload Error  :" + ex.Message);
                // Errors in saving, renaming or uploading are logged and shown; a row inserted
                // before the failure is not removed.
                DialogShow("Could not upload the audio file: " + ex.Message, "Error", "Error.png", 350);
            }
        }

        /// <summary>
        /// For each edited grid row, writes the new Description value as the FileName of the row
        /// keyed by Id.
        /// </summary>
        protected void gvAudioFiles_BatchUpdate(object sender, DevExpress.Web.Data.ASPxDataBatchUpdateEventArgs e)
        {
            try
            {
              
                foreach (DevExpress.Web.Data.ASPxDataUpdateValues values in e.UpdateValues)
                {
                    // A null Description throws; rows earlier in the batch are already saved, and
                    // the rest are skipped.
                    string description = values.NewValues["Description"].ToString();
                    int id = Convert.ToInt32(values.Keys["Id"].ToString());
                    UpdateAudioFileName(id, description);
                }
            }
            catch (Exception ex)
            {
                // Batch errors are logged at info level and no dialog is shown.
                AppLog.WriteInfo("gvAudioFiles_BatchUpdate Error  :" + ex.Message);
            } 
        }
    }
}
