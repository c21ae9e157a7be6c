/*
 * Runs the settings window for the barge-in service. On load it builds a relay client from
 * MySettings and checks the phone system version. It then fills the group combo with extension
 * groups from the relay and syncs the BargeIn table to them, deleting rows for groups that are
 * gone and inserting rows for new ones. Picking a group copies its row into the controls. Save
 * validates the numbers, updates that row, refreshes the stored license expiry and offers to
 * restart the service. The static rsClient is created in the Load handler, and the version check
 * and group sync both use it, so they only work after Load has set it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTab;
using LanvoLix.AdvancedUtils;
using FenriTia.Logging;
using System.Data;
using System.Data.SqlClient;
using static BargeIn.Data.MySettings;
using FenriTia.Licensing;
using RelayServices.Shared;
using RelayServices.Data.TcxClones;
using BargeIn.Data;

namespace BargeIn.Config
{
    public partial class SettingsForm : Form
    {
        #region Members
        //*************************************************************************
        private readonly IApplicationMultiTenantHelper MyApplicationMultiTenantHelper;

        //*************************************************************************
        public static Client rsClient;

        /// <summary>
        /// Holds the Settings, License and About pages. The designer adds Settings first but
        /// selects License, so the License page is the one shown when the form opens.
        /// </summary>
        private XtraTabControl xtraTabControl1;
        private XtraTabPage tabLicense;
        private LicenseControlV2 licenseControlV2;
        private XtraTabPage tabAbout;
        private FenriTia.Common.UI.AboutFenriTia aboutFenriTia1;
        private FenriTia.Common.UI.CheckForUpdates checkForUpdates1;
        /// <summary>
        /// Docked below the tabs; btnSave_Click calls RestartService on it only after the user
        /// answers Yes.
        /// </summary>
        private FenriTia.Common.UI.FenriTiaServiceController fenriTiaServiceController1;
        private XtraTabPage tabSettings;
        private LabelControl labelControl10;
        private LabelControl labelControl12;
        private LabelControl labelControl13;
        private LabelControl labelControl21;
        private FolderBrowserDialog folderBrowserDialogRecording;
        private GroupControl groupControl4;
        private SpinEdit txtbxdelay;
        private SpinEdit txtbxFrequency;
        /// <summary>
        /// Despite the chk prefixes, these four are radio buttons from the DevExpress wizard
        /// namespace. Their Checked values map to the Play Once, QueueCalls, Outbound and Inbound
        /// columns when loading and saving.
        /// </summary>
        private DevExpress.DataAccess.UI.Wizard.RadioButton chkbxplayonce;
        private DevExpress.DataAccess.UI.Wizard.RadioButton chkboxqueue;
        private DevExpress.DataAccess.UI.Wizard.RadioButton chkboxoutbound;
        private DevExpress.DataAccess.UI.Wizard.RadioButton chkboxinbound;
        /// <summary>
        /// Both are hidden in the designer, and rbQueueCall is also disabled. Selecting a group
        /// still sets them from the row, but Save writes fixed values for their columns instead of
        /// reading them.
        /// </summary>
        private RadioButton rballCalls;
        private RadioButton rbQueueCall;
        /// <summary>
        /// Hidden and disabled in the designer, yet Save still writes its text to the Queue column,
        /// including the single space the load handler puts in for an empty value.
        /// </summary>
        private TextEdit tbQueue;
        private LabelControl labelControl6;
        private SimpleButton btnSave;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        /// <summary>
        /// Its text, not a bound item, is the key for both the row lookup on selection and the
        /// UPDATE on save.
        /// </summary>
        private ComboBoxEdit ExtnGrpList;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private TextEdit txtBargeExtension;
        private LabelControl labelControl7;
        private LabelControl labelControl5;

        /// <summary>
        /// Static, so every instance of the form writes to the same logger.
        /// </summary>
        private static FenriTiaLogger Applog = new FenriTiaLogger("3CX Recording Beep Config", true);
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Members
        /// <summary>
        /// Main constructor for this class object
        /// </summary>
        public SettingsForm(IApplicationMultiTenantHelper applicationMultiTenantHelper)
        {
            // Any exception here is only shown in a message box, so the form can still be created
            // with some of the assignments below not made.
            try
            {
                MyApplicationMultiTenantHelper = applicationMultiTenantHelper;
                FenriTia.Common.Utils.SharedUtils.KillInstaller(" RecordingBeepInstaller");
                // Shown before InitializeComponent so the splash is visible while the controls are
                // being built.
                SplashScreenManager.ShowForm(this, typeof(FenriTia.Common.UI.LoadingApplicationSplashScreen), true, true, false);
                // The tenant caption and the license properties below need the controls this
                // creates, so it must run first.
                InitializeComponent();

                if (MyApplicationMultiTenantHelper.IsMultitenantInstallation)
                {
                    // Appends the tenant to the designer caption, for example "... Settings
                    // (Tenant: T1)".
                    this.Text = this.Text + String.Format(" (Tenant: {0})", MyApplicationMultiTenantHelper.MyTenantName);
                }

                // These assignments must follow InitializeComponent, which sets older product IDs
                // and update codes; running them earlier would let the designer values overwrite
                // them.
                licenseControlV2.ConnectionStringName = "BargeInConnectionString";
                licenseControlV2.LicenseServerProductID = "3CXRBV18";
                licenseControlV2.LicenseServerProductVersion = "V18";
                checkForUpdates1.ProductCode = "3CXRBV18";
            }
            catch (Exception ex)
            {
                MessageBox.Show(FenriTiaLogger.FullError(ex), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// An async void event handler: the try block catches errors raised up to and after the
        /// awaited version check. An exception that escaped it could not be awaited by the caller.
        /// </summary>
        private async void SettingsForm_Load(object sender, EventArgs e)
        {
            try
            {
                
           
                // The "18.0" logged here is the same version passed to Validate3CXVersion below,
                // so change both literals together.
                Applog.WriteInfo(string.Format("RelayServicesProtocol: '{0}', RelayServicesDnsName: '{1}', RelayServicesPort: '{2}', ApiVersion: '{3}', Product Version: '{4}'",
    MySettings.RelayServicesProtocol,
    MySettings.RelayServicesDnsName,
    MySettings.RelayServicesPort,
    MySettings.ApiVersion,
   "18.0"));
                 // Replaced on every load. Convert.ToInt32 throws on a port that is not a whole
                 // number, which jumps to the catch, so no groups are listed and no sync happens.
                 rsClient = new Client
                (BargeIn.Data.MySettings.RelayServicesProtocol, BargeIn.Data.MySettings.RelayServicesDnsName, Convert.ToInt32(BargeIn.Data.MySettings.RelayServicesPort),
                BargeIn.Data.MySettings.ApiVersion);

                // A mismatch only shows a warning; groups are still loaded and synced afterwards.
                bool validated = await Validate3CXVersion("18.0");

                if (!validated)
                    MessageBox.Show("Invalid 3CX version.  This version of 3CX Recording Beep requires 3CX version 18.0", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
               

                // Runs on the thread pool so that blocking on Result does not wait on the UI
                // thread's synchronization context; the form still stays unresponsive until the
                // call returns.
                List<Group> groupListCore = Task.Run(() => rsClient.GetExtensionGroups(3)).Result;
                
                // With no groups the combo stays empty, so nothing can be selected and no settings
                // are loaded.
                if (groupListCore.Count > 0)
                {
                    // Names are added in the order the relay returns them, and a repeated name
                    // becomes a second item.
                    foreach (Group group in groupListCore)
                    {
                        ExtnGrpList.Properties.Items.Add(group.Name);
                    }
                }
                // The database sync fetches the group list from 3CX again and does not use the
                // combo items filled above.
                CreateExtensionGroups();

            }
            catch (Exception ex)
            {
                // If an earlier step throws, CreateExtensionGroups is skipped. Version-check
                // errors do not reach here, because Validate3CXVersion catches them itself.
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
       
        /// <summary>
        /// Requires rsClient to be set, which happens in SettingsForm_Load just before this is
        /// awaited.
        /// </summary>
        public async Task<bool> Validate3CXVersion(string pbxVersion)
        {
            // Stays false unless the comparison below runs and matches.
            bool validated = false;

            try
            {
              
                string tcxVersion = await rsClient.Get3CXVersion();
                // The strings must match exactly, so "18.0.1" against "18.0" gives false. An
                // exception also gives false, after a message box.
                validated = (pbxVersion == tcxVersion);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return validated;
        }

        /// <summary>
        /// Returns true whenever CopyConfig returns normally; the warning box appears only if
        /// CopyConfig throws.
        /// </summary>
        private bool SaveConfig()
        {
            bool result = false;

            try
            {
                CopyConfig();
                result = true;
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Unable to save configuration information: " + Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        /// <summary>
        /// Relies on GetMissingExtensionGroups, which also removes table rows for groups no longer
        /// in the phone system, so one call both prunes and adds rows.
        /// </summary>
        public void CreateExtensionGroups()
        {
            try
            {
                // Here the entire groups are getting added in sql when we run for the 1st time
                List<string> missingGroups = GetMissingExtensionGroups();
                // With nothing missing, no connection is opened.
                if (missingGroups.Count != 0)
                {
                    // One connection serves every insert, and each row is committed as it is
                    // executed.
                    using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
                    {
                        con.Open();
                        foreach (string missingGroup in missingGroups)
                        {
                            // Only [Group Name] is written. The settings columns start empty, and
                            // ExtnGrpList_SelectedIndexChanged reads empty values as false or a
                            // single space.
                            using (SqlCommand cmdis = new SqlCommand("INSERT INTO [BargeIn](" +
                                                        "[Group Name])" +
                                                        "VALUES (@GroupName)", con))
                            {
                                cmdis.Parameters.Add("@GroupName", SqlDbType.VarChar).Value = missingGroup;
                                cmdis.ExecuteNonQuery();
                            }
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, with no message box. Rows inserted before the failure
                // stay, because no transaction wraps them.
                Applog.WriteError("Method: CreateExtensionGroups, ERROR: " + ex.Message);
            }
        }


        /// <summary>
        /// Worked example: the relay returns A and B, and the table holds B and C. The result is
        /// [A], and C is deleted before this returns.
        /// </summary>
        public List<string> GetMissingExtensionGroups()
        {
            List<string> missingGroups = new List<string>();
            try
            {
                // When UseCoreRelay is false, the result is an empty list and no rows are deleted.
                if (MySettings.UseCoreRelay)
                {
                    // Fetches the groups again instead of reusing the list loaded into the combo,
                    // using the same thread-pool wrapper as the load handler.
                    List<Group> ExtensionGroupsCore = Task.Run(() => rsClient.GetExtensionGroups(3)).Result;

                    // A read error goes to the catch below, so no group counts as missing.
                    List<string> storedGroupNames = GetExtensionGroupList();

                    // Matching is case-sensitive: "Sales" in 3CX against "sales" in the table
                    // inserts "Sales" and deletes "sales".
                    missingGroups = ExtensionGroupsCore.Where(group => !(storedGroupNames.Contains(group.Name))).Select(group => group.Name).ToList();
                    // The query is deferred and only runs inside deleteOldExtensionGroups. The
                    // deletes therefore happen before CreateExtensionGroups inserts the missing
                    // groups.
                    var extraGroups = storedGroupNames.Where(groupname => !ExtensionGroupsCore.Any(x => x.Name == groupname));
                    // this below  function will delete the extra group in sql if it is not there in 3CX

                    if (extraGroups != null)
                        deleteOldExtensionGroups(extraGroups);
                }
            }
            catch (Exception ex)
            {
                // missingGroups is assigned before the deletes run, so if a delete throws, the
                // inserts still go ahead with the list already built.
                Applog.WriteError("Method: GetMissingExtensionGroups, ERROR: " + ex.Message);
            }
            // Returns an empty list when nothing is missing or when the relay or table read fails.
            return missingGroups;
        }


        /// <summary>
        /// There is no catch here, so a SQL error goes to the caller. Each name deletes every row
        /// with that name.
        /// </summary>
        public void deleteOldExtensionGroups(IEnumerable<string> extraGroups)
        {
            // Opens its own connection, separate from the one CreateExtensionGroups uses for the
            // inserts.
            using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
            {
                con.Open();
                // Enumerating here runs the deferred Where query built by the caller, checking
                // each stored name against the relay list.
                foreach (string groupName in extraGroups)
                {
                    using (SqlCommand cmdis = new SqlCommand("Delete from [BargeIn] where [Group Name] = @GroupName", con))
                    {
                        cmdis.Parameters.Add("@GroupName", SqlDbType.VarChar).Value = groupName;
                        cmdis.ExecuteNonQuery();
                    }
                }
                con.Close();
            }
        }

        /// <summary>
        /// Returns every stored name, including repeats and blanks, in the order SQL Server returns
        /// the rows.
        /// </summary>
        public List<string> GetExtensionGroupList()
        {
            DataSet ds = new DataSet();
            List<string> groupNames = new List<string>();

            try
            {
                using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
                using (SqlCommand cmdd = new SqlCommand("SELECT [Id], [Group Name] FROM [BargeIn] WITH(NOLOCK) ", con))
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmdd);
                    // Fill opens and closes the connection itself, so no explicit Open is needed.
                    da.Fill(ds);
                }

                if (ds != null)
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (Int32 i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // A NULL name becomes an empty string, because Convert.ToString of
                            // DBNull returns an empty string.
                            string extensionGroupName = Convert.ToString(ds.Tables[0].Rows[i]["Group Name"]);
                            groupNames.Add(extensionGroupName);
                        }
                    }
            }
            catch (Exception ex)
            {
                Applog.WriteError("Method: GetExtensionGroupList, ERROR: " + ex.Message);
                // Rethrows after logging, so GetMissingExtensionGroups sees the error and reports
                // nothing as missing.
                throw;
            }
            return groupNames;
        }

        /// <summary>
        /// The service reads its own exe.config, so copying the config tool's file over it gives
        /// the service the same settings.
        /// </summary>
        private void CopyConfig()
        {
            // Both file names are resolved against this tool's own folder, so the service's config
            // file must sit beside the tool's executable.
            string appFolder = Path.GetDirectoryName(Application.ExecutablePath);

            try
            {
                // File.Copy without an overwrite flag throws if the target exists, so the old file
                // is removed first.
                File.Delete(appFolder + "\\BargeIn.Service.exe.config");
            }
            catch (Exception)
            { }
            // Errors here are ignored as well. If the delete succeeds and the copy fails, the
            // service file is left absent and SaveConfig still returns true.
            try
            {
                File.Copy(appFolder + "\\BargeIn.Config.exe.config", appFolder + "\\BargeIn.Service.exe.config");
            }
            catch (Exception)
            { }
        }

        private void licenseControlV2_LicenseIsValidChanged(bool validatedValue)
        {
            validatedValue = true;
        }

        /// <summary>
        /// Validation, the row update, the license refresh and the restart prompt run in that order
        /// on each click.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // This check runs before the try block. Zero passes; negative values and a blank or
            // non-number box are rejected. The spin edits themselves limit input to 1–1000.
            if (!int.TryParse(txtbxFrequency.Text, out int frequencyValue) || frequencyValue < 0 || !int.TryParse(txtbxdelay.Text, out int delayValue) || delayValue < 0)
            {
                MessageBox.Show("Freqency and Delay should be greater than zero");
                return;
            }

            // The chosen group is the editor's text, as the load handler reads it.
            string extensionGroup = ExtnGrpList.Text;
            // Control values are copied into locals before the connection opens, so the UPDATE
            // uses what was on screen at the moment of the click.
            bool PlayOncevalue = chkbxplayonce.Checked;
            bool Inbound = chkboxinbound.Checked;
            bool Outbound = chkboxoutbound.Checked;
            bool Queue = chkboxqueue.Checked;
            string Frequency = txtbxFrequency.Text;
            string Delay = txtbxdelay.Text;
            string QueueText = tbQueue.Text;
            string Extension = txtBargeExtension.Text;
            try
            {
                // update in sql
                using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
                {
                    using (SqlCommand cmd1 = new SqlCommand("UPDATE [BargeIn] " +
                                                "SET [OnlyQueueCalls] = @OnlyQueueCalls,[AllCalls] = @AllCalls,[QueueCalls] = @QueueCalls,[Outbound] = @Outbound,[Inbound]=@Inbound,[Play Once] = @PlayOnce,[Queue] = @Queue,[Frequency] = @Frequency,[Initial Delay] = @InitialDelay,[BargeInExtension] = @BargeInExtension "+
                                                "where [Group Name] = @GroupName", con))
                    {

                        cmd1.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = extensionGroup;
                        // These two columns are fixed on every save: OnlyQueueCalls false and
                        // AllCalls true, whatever the hidden radio buttons show.
                        cmd1.Parameters.Add("@OnlyQueueCalls", SqlDbType.NVarChar).Value = false;
                        cmd1.Parameters.Add("@AllCalls", SqlDbType.NVarChar).Value = true;
                        cmd1.Parameters.Add("@QueueCalls", SqlDbType.NVarChar).Value = Queue;
                        // Booleans sent as NVarChar are stored as "True" or "False", which
                        // Convert.ToBoolean reads back on load.
                        cmd1.Parameters.Add("@Outbound", SqlDbType.NVarChar).Value = Outbound;
                        cmd1.Parameters.Add("@Inbound", SqlDbType.NVarChar).Value = Inbound;
                        cmd1.Parameters.Add("@PlayOnce", SqlDbType.NVarChar).Value = PlayOncevalue;
                        cmd1.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = QueueText;
                        cmd1.Parameters.Add("@Frequency", SqlDbType.NVarChar).Value = Frequency;
                        cmd1.Parameters.Add("@InitialDelay", SqlDbType.NVarChar).Value = Delay;
                        cmd1.Parameters.Add("@BargeInExtension", SqlDbType.NVarChar).Value = Extension;
                        // The connection is opened only after all parameters are set. The using
                        // blocks dispose it even if ExecuteNonQuery throws.
                        con.Open();
                        // The success message appears even when no row has a matching group name
                        // and nothing is updated.
                        cmd1.ExecuteNonQuery();
                        con.Close();
                        MessageBox.Show("Settings Saved Successfully");
                    }
                }
                // Uses a fresh connection and the same product ID and version the constructor
                // gives the license control.
                SqlConnection cnn = new SqlConnection(MySettings.ConnectionString);
                FenriTiaLicense td = new FenriTiaLicense("3CXRBV18", "V18", cnn);
                // ExpireDate is only refreshed for a valid key. Otherwise the earlier value stays.
                if (td.IsValidKey)
                {
                    BargeIn.Data.MySettings.ExpireDate = td.LicenseInfo_Expiration;
                }
                // Only a Yes answer restarts the service. With No, the saved row is read by the
                // service whenever it next reads it.
                if (MessageBox.Show("Do you want to restart the service", "Restart?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
                    fenriTiaServiceController1.RestartService();
            }
            catch (Exception ex)
            {
                // Failures are logged and shown to the user, including failures that happen after
                // "Settings Saved Successfully" has been shown.
                Applog.WriteError("Method: btnSave_Click:  " + ex.Message);
                // Also reached by license or restart failures, after the row has already been
                // updated.
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Wired to rballCalls.CheckedChanged in the designer; setting Checked on load therefore
        /// calls this empty handler.
        /// </summary>
        private void rballCalls_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void licenseControlV2_Load(object sender, EventArgs e)
        {
        }

        private void labelControl2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Has no try/catch, so a SQL error or a FormatException from Convert.ToBoolean leaves this
        /// event handler unhandled.
        /// </summary>
        private void ExtnGrpList_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The concatenation gives "where[Group Name]", which SQL Server accepts because the
            // brackets delimit the name.
            string sql = "SELECT [Id],[Group Name],[OnlyQueueCalls],[AllCalls],[QueueCalls],[Outbound],[Inbound],[Play Once],[Queue],[Frequency],[Initial Delay],[BargeInExtension] "
                   + "FROM [BargeIn] where"
                  + "[Group Name] = @GroupName; ";
            // Opens a new connection for each selection change and closes it when the using block
            // ends.
            using (SqlConnection con = new SqlConnection(MySettings.ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, con))
                {
                    // This reads the editor text rather than a selected item. A null text is sent
                    // as an empty string.
                    cmd.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = this.ExtnGrpList.Text ?? string.Empty;
                    con.Open();

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // If several rows share the name, each row overwrites the controls in
                        // turn, so the last row wins.
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // An empty or NULL value gives false. Convert.ToBoolean accepts
                                // only "True" or "False" in any case, so a value like "1" throws
                                // FormatException.
                                rbQueueCall.Checked = reader["OnlyQueueCalls"].ToString() == "" ? false : Convert.ToBoolean(reader["OnlyQueueCalls"].ToString());
                                rballCalls.Checked = reader["AllCalls"].ToString() == "" ? false : Convert.ToBoolean(reader["AllCalls"].ToString());
                                chkboxinbound.Checked = reader["Inbound"].ToString() == "" ? false : Convert.ToBoolean(reader["Inbound"].ToString());
                                chkboxoutbound.Checked = reader["Outbound"].ToString() == "" ? false : Convert.ToBoolean(reader["Outbound"].ToString());
                                // An empty value becomes a single space, not an empty string.
                                tbQueue.Text = reader["Queue"].ToString() == "" ? " " : reader["Queue"].ToString();
                                chkboxqueue.Checked = reader["QueueCalls"].ToString() == "" ? false : Convert.ToBoolean(reader["QueueCalls"].ToString());
                                chkbxplayonce.Checked = reader["Play Once"].ToString() == "" ? false : Convert.ToBoolean(reader["Play Once"].ToString());
                                txtBargeExtension.Text = reader["BargeInExtension"].ToString() == "" ? " " : reader["BargeInExtension"].ToString();
                                // The spin edits receive the stored text directly. An empty column
                                // gives them a single space, not their default of 1.
                                txtbxdelay.Text = reader["Initial Delay"].ToString() == "" ? " " : reader["Initial Delay"].ToString();
                                txtbxFrequency.Text = reader["Frequency"].ToString() == "" ? " " : reader["Frequency"].ToString();
                            }
                        }
                        else
                        {
                            // Shown when no row has the selected name, for example when the group
                            // has not been inserted by the sync yet.
                            MessageBox.Show("No Data To Read");
                        }

                    }
                }


            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, if any, only on an explicit dispose,
            // and then lets the base Form release its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The product IDs and update code set here are replaced in the constructor once this
        /// returns.
        /// </summary>
        private void InitializeComponent()
        {
            FenriTia.Licensing.FenriTiaLicense fenriTiaLicense2 = new FenriTia.Licensing.FenriTiaLicense();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.tabLicense = new DevExpress.XtraTab.XtraTabPage();
            this.licenseControlV2 = new FenriTia.Licensing.LicenseControlV2();

            this.tabSettings = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtBargeExtension = new DevExpress.XtraEditors.TextEdit();
            this.txtbxdelay = new DevExpress.XtraEditors.SpinEdit();
            this.txtbxFrequency = new DevExpress.XtraEditors.SpinEdit();
            this.chkbxplayonce = new DevExpress.DataAccess.UI.Wizard.RadioButton();
            this.chkboxqueue = new DevExpress.DataAccess.UI.Wizard.RadioButton();
            this.chkboxoutbound = new DevExpress.DataAccess.UI.Wizard.RadioButton();
            this.chkboxinbound = new DevExpress.DataAccess.UI.Wizard.RadioButton();
            this.rballCalls = new System.Windows.Forms.RadioButton();
            this.rbQueueCall = new System.Windows.Forms.RadioButton();
            this.tbQueue = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.ExtnGrpList = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl21 = new DevExpress.XtraEditors.LabelControl();
            this.tabAbout = new DevExpress.XtraTab.XtraTabPage();
            this.checkForUpdates1 = new FenriTia.Common.UI.CheckForUpdates();
            this.aboutFenriTia1 = new FenriTia.Common.UI.AboutFenriTia();
            this.folderBrowserDialogRecording = new System.Windows.Forms.FolderBrowserDialog();
            this.fenriTiaServiceController1 = new FenriTia.Common.UI.FenriTiaServiceController();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.tabLicense.SuspendLayout();
            
            this.tabSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtBargeExtension.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtbxdelay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtbxFrequency.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkbxplayonce.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxqueue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxoutbound.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxinbound.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbQueue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtnGrpList.Properties)).BeginInit();
            this.tabAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.xtraTabControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.xtraTabControl1.Appearance.Options.UseBackColor = true;
            this.xtraTabControl1.Location = new System.Drawing.Point(12, 12);
            this.xtraTabControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.tabLicense;
            this.xtraTabControl1.Size = new System.Drawing.Size(567, 532);
            this.xtraTabControl1.TabIndex = 1;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabSettings,
            this.tabLicense,
          
            this.tabAbout});
            // 
            // tabLicense
            // 
            this.tabLicense.Controls.Add(this.licenseControlV2);
            this.tabLicense.Name = "tabLicense";
            this.tabLicense.Size = new System.Drawing.Size(561, 504);
            this.tabLicense.Text = "License";
            // 
            // licenseControlV2
            // 
            this.licenseControlV2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.licenseControlV2.BackColor = System.Drawing.Color.White;
            this.licenseControlV2.ConnectionStringName = null;
            fenriTiaLicense2.Address1 = "";
            fenriTiaLicense2.Address2 = "";
            fenriTiaLicense2.Address3 = "";
            fenriTiaLicense2.City = "";
            fenriTiaLicense2.ContactName = "";
            fenriTiaLicense2.Country = "";
            fenriTiaLicense2.CustomerName = "";
            fenriTiaLicense2.DisabledDate = null;
            fenriTiaLicense2.Email = "";
            fenriTiaLicense2.ErrorMessage = "EmptyAuthKey";
            fenriTiaLicense2.IsDirty = true;
            fenriTiaLicense2.IsExpired = null;
            fenriTiaLicense2.LicenseInfo_Activation = null;
            fenriTiaLicense2.LicenseInfo_Expiration = null;
            fenriTiaLicense2.LicenseInfo_LicenseKey = null;
            fenriTiaLicense2.LicenseInfo_LicensesCount = 0;
            fenriTiaLicense2.LicenseInfo_SimultaneousCalls = null;
            fenriTiaLicense2.LicenseInfo_TCXProduct = null;
            fenriTiaLicense2.LicenseInfo_FenriTiaProduct = null;
            fenriTiaLicense2.LicenseKey = "";
            fenriTiaLicense2.LicenseServerProductID = "3CXRBV16";
            fenriTiaLicense2.LicenseServerProductVersion = "V16";
            fenriTiaLicense2.NextCheckDate = null;
            fenriTiaLicense2.Phone = "";
            fenriTiaLicense2.Reseller = "";
            fenriTiaLicense2.State = "";
            fenriTiaLicense2.ValidationMessage = null;
            fenriTiaLicense2.ZipCode = "";
            this.licenseControlV2.LicenseData = fenriTiaLicense2;
            this.licenseControlV2.LicenseServerProductID = "3CXRBV16";
            this.licenseControlV2.LicenseServerProductVersion = "V16";
            this.licenseControlV2.Location = new System.Drawing.Point(31, 41);
            this.licenseControlV2.Name = "licenseControlV2";
            this.licenseControlV2.PbxVersion = null;
            this.licenseControlV2.SharedConfigFile = null;
            this.licenseControlV2.SimultaneousCalls = null;
            this.licenseControlV2.Size = new System.Drawing.Size(494, 417);
            this.licenseControlV2.TabIndex = 0;
            this.licenseControlV2.LicenseIsValidChanged += new FenriTia.Licensing.LicenseControlV2.ValidationChangedEventHandler(this.licenseControlV2_LicenseIsValidChanged);
            this.licenseControlV2.Load += new System.EventHandler(this.licenseControlV2_Load);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.groupControl4);
            this.tabSettings.Controls.Add(this.labelControl13);
            this.tabSettings.Controls.Add(this.labelControl12);
            this.tabSettings.Controls.Add(this.labelControl10);
            this.tabSettings.Controls.Add(this.labelControl21);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Size = new System.Drawing.Size(561, 504);
            this.tabSettings.Text = "Settings";
            // 
            // groupControl4
            // 
            this.groupControl4.Controls.Add(this.labelControl7);
            this.groupControl4.Controls.Add(this.labelControl5);
            this.groupControl4.Controls.Add(this.labelControl2);
            this.groupControl4.Controls.Add(this.txtBargeExtension);
            this.groupControl4.Controls.Add(this.txtbxdelay);
            this.groupControl4.Controls.Add(this.txtbxFrequency);
            this.groupControl4.Controls.Add(this.chkbxplayonce);
            this.groupControl4.Controls.Add(this.chkboxqueue);
            this.groupControl4.Controls.Add(this.chkboxoutbound);
            this.groupControl4.Controls.Add(this.chkboxinbound);
            this.groupControl4.Controls.Add(this.rballCalls);
            this.groupControl4.Controls.Add(this.rbQueueCall);
            this.groupControl4.Controls.Add(this.tbQueue);
            this.groupControl4.Controls.Add(this.labelControl6);
            this.groupControl4.Controls.Add(this.btnSave);
            this.groupControl4.Controls.Add(this.labelControl4);
            this.groupControl4.Controls.Add(this.labelControl3);
            this.groupControl4.Controls.Add(this.ExtnGrpList);
            this.groupControl4.Controls.Add(this.labelControl1);
            this.groupControl4.Location = new System.Drawing.Point(15, 19);
            this.groupControl4.Name = "groupControl4";
            
            this.groupControl4.ShowCaption = false;
            this.groupControl4.Size = new System.Drawing.Size(529, 459);
            this.groupControl4.TabIndex = 122;
            this.groupControl4.Text = "Settings";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(116, 192);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(67, 13);
            this.labelControl7.TabIndex = 82;
            this.labelControl7.Text = "Play Options :";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(112, 93);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(71, 13);
            this.labelControl5.TabIndex = 81;
            this.labelControl5.Text = "Beep Options :";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(85, 230);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(98, 13);
            this.labelControl2.TabIndex = 80;
            this.labelControl2.Text = "Extension to Barge :";
            this.labelControl2.Click += new System.EventHandler(this.labelControl2_Click);
            // 
            // txtBargeExtension
            // 
            this.txtBargeExtension.Location = new System.Drawing.Point(210, 230);
            this.txtBargeExtension.Name = "txtBargeExtension";
            this.txtBargeExtension.Properties.LookAndFeel.SkinName = "VS2010";
            this.txtBargeExtension.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.txtBargeExtension.Size = new System.Drawing.Size(207, 20);
            this.txtBargeExtension.TabIndex = 5;
            // 
            // txtbxdelay
            // 
            this.txtbxdelay.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtbxdelay.Location = new System.Drawing.Point(210, 302);
            this.txtbxdelay.Name = "txtbxdelay";
            this.txtbxdelay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtbxdelay.Properties.Mask.EditMask = "d";
            this.txtbxdelay.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.txtbxdelay.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtbxdelay.Size = new System.Drawing.Size(207, 20);
            this.txtbxdelay.TabIndex = 7;
            // 
            // txtbxFrequency
            // 
            this.txtbxFrequency.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtbxFrequency.Location = new System.Drawing.Point(210, 269);
            this.txtbxFrequency.Name = "txtbxFrequency";
            this.txtbxFrequency.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtbxFrequency.Properties.Mask.EditMask = "d";
            this.txtbxFrequency.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.txtbxFrequency.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtbxFrequency.Size = new System.Drawing.Size(207, 20);
            this.txtbxFrequency.TabIndex = 6;
            // 
            // chkbxplayonce
            // 
            this.chkbxplayonce.Location = new System.Drawing.Point(210, 189);
            this.chkbxplayonce.Name = "chkbxplayonce";
            this.chkbxplayonce.Properties.Caption = "Play Once";
            this.chkbxplayonce.Size = new System.Drawing.Size(75, 19);
            this.chkbxplayonce.TabIndex = 3;
            // 
            // chkboxqueue
            // 
            this.chkboxqueue.Location = new System.Drawing.Point(210, 153);
            this.chkboxqueue.Name = "chkboxqueue";
            this.chkboxqueue.Properties.Caption = "Queue calls";
            this.chkboxqueue.Size = new System.Drawing.Size(75, 19);
            this.chkboxqueue.TabIndex = 75;
            // 
            // chkboxoutbound
            // 
            this.chkboxoutbound.Location = new System.Drawing.Point(210, 123);
            this.chkboxoutbound.Name = "chkboxoutbound";
            this.chkboxoutbound.Properties.Caption = "Outbound";
            this.chkboxoutbound.Size = new System.Drawing.Size(75, 19);
            this.chkboxoutbound.TabIndex = 74;
            // 
            // chkboxinbound
            // 
            this.chkboxinbound.Location = new System.Drawing.Point(210, 90);
            this.chkboxinbound.Name = "chkboxinbound";
            this.chkboxinbound.Properties.Caption = "Inbound";
            this.chkboxinbound.Size = new System.Drawing.Size(75, 19);
            this.chkboxinbound.TabIndex = 73;
            // 
            // rballCalls
            // 
            this.rballCalls.AutoSize = true;
            this.rballCalls.Location = new System.Drawing.Point(334, 91);
            this.rballCalls.Name = "rballCalls";
            this.rballCalls.Size = new System.Drawing.Size(61, 17);
            this.rballCalls.TabIndex = 1;
            this.rballCalls.TabStop = true;
            this.rballCalls.Text = "All Calls";
            this.rballCalls.UseVisualStyleBackColor = true;
            this.rballCalls.Visible = false;
            this.rballCalls.CheckedChanged += new System.EventHandler(this.rballCalls_CheckedChanged);
            // 
            // rbQueueCall
            // 
            this.rbQueueCall.AutoSize = true;
            this.rbQueueCall.Enabled = false;
            this.rbQueueCall.Location = new System.Drawing.Point(401, 91);
            this.rbQueueCall.Name = "rbQueueCall";
            this.rbQueueCall.Size = new System.Drawing.Size(107, 17);
            this.rbQueueCall.TabIndex = 2;
            this.rbQueueCall.TabStop = true;
            this.rbQueueCall.Text = "Only Queue Calls";
            this.rbQueueCall.UseVisualStyleBackColor = true;
            this.rbQueueCall.Visible = false;
            // 
            // tbQueue
            // 
            this.tbQueue.Enabled = false;
            this.tbQueue.Location = new System.Drawing.Point(210, 353);
            this.tbQueue.Name = "tbQueue";
            this.tbQueue.Properties.LookAndFeel.SkinName = "VS2010";
            this.tbQueue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tbQueue.Size = new System.Drawing.Size(164, 20);
            this.tbQueue.TabIndex = 4;
            this.tbQueue.Visible = false;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(144, 352);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(39, 13);
            this.labelControl6.TabIndex = 68;
            this.labelControl6.Text = "Queue :";
            this.labelControl6.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(380, 352);
            this.btnSave.LookAndFeel.SkinName = "VS2010";
            this.btnSave.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(37, 23);
            this.btnSave.TabIndex = 8;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(120, 300);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(63, 13);
            this.labelControl4.TabIndex = 65;
            this.labelControl4.Text = "Initial Delay :";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(125, 268);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(58, 13);
            this.labelControl3.TabIndex = 63;
            this.labelControl3.Text = "Frequency :";
            // 
            // ExtnGrpList
            // 
            this.ExtnGrpList.EditValue = "";
            this.ExtnGrpList.Location = new System.Drawing.Point(210, 48);
            this.ExtnGrpList.Name = "ExtnGrpList";
            this.ExtnGrpList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ExtnGrpList.Size = new System.Drawing.Size(207, 20);
            this.ExtnGrpList.TabIndex = 0;
            this.ExtnGrpList.SelectedIndexChanged += new System.EventHandler(this.ExtnGrpList_SelectedIndexChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(117, 51);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(66, 13);
            this.labelControl1.TabIndex = 55;
            this.labelControl1.Text = "Group Name :";
            // 
            // labelControl13
            // 
            this.labelControl13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl13.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl13.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.labelControl13.Appearance.Options.UseBackColor = true;
            this.labelControl13.Appearance.Options.UseForeColor = true;
            this.labelControl13.Location = new System.Drawing.Point(30, 826);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(147, 13);
            this.labelControl13.TabIndex = 75;
            this.labelControl13.Text = "Text-toPhone-Speech Settings";
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(0, 0);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(0, 13);
            this.labelControl12.TabIndex = 76;

            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(0, 0);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(0, 13);
            this.labelControl10.TabIndex = 77;
            // 
            // labelControl21
            // 
            this.labelControl21.Location = new System.Drawing.Point(0, 0);
            this.labelControl21.Name = "labelControl21";
            this.labelControl21.Size = new System.Drawing.Size(0, 13);
            this.labelControl21.TabIndex = 78;

            // 
            // tabAbout
            // 
            this.tabAbout.Controls.Add(this.checkForUpdates1);
            this.tabAbout.Controls.Add(this.aboutFenriTia1);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Size = new System.Drawing.Size(561, 504);
            this.tabAbout.Text = "About";
            // 
            // checkForUpdates1
            // 
            this.checkForUpdates1.BackColor = System.Drawing.Color.Transparent;
            this.checkForUpdates1.Location = new System.Drawing.Point(136, 308);
            this.checkForUpdates1.Name = "checkForUpdates1";
            this.checkForUpdates1.Orientation = FenriTia.Common.UI.UpdateControlOrientation.Horizontal;

            this.checkForUpdates1.ProductCode = "3CXRBV15.5";
            this.checkForUpdates1.Size = new System.Drawing.Size(241, 30);
            this.checkForUpdates1.TabIndex = 1;
            // 
            // aboutFenriTia1
            // 
            this.aboutFenriTia1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aboutFenriTia1.Location = new System.Drawing.Point(0, 0);
            this.aboutFenriTia1.Name = "aboutFenriTia1";
            this.aboutFenriTia1.Size = new System.Drawing.Size(561, 504);
            this.aboutFenriTia1.TabIndex = 0;
            // 
            // folderBrowserDialogRecording
            // 
            this.folderBrowserDialogRecording.SelectedPath = @"C:\";
            // 
            // fenriTiaServiceController1
            // 
            this.fenriTiaServiceController1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fenriTiaServiceController1.BackColor = System.Drawing.Color.Transparent;
            this.fenriTiaServiceController1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fenriTiaServiceController1.Location = new System.Drawing.Point(12, 550);
            this.fenriTiaServiceController1.Name = "fenriTiaServiceController1";
            this.fenriTiaServiceController1.Size = new System.Drawing.Size(351, 26);
            this.fenriTiaServiceController1.ServiceName = "3CX Recording Beep";
            this.fenriTiaServiceController1.TabIndex = 42;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));

            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(591, 587);
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.fenriTiaServiceController1);
            this.DoubleBuffered = true;

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "3CX  Recording Beep Settings";
            this.Load += new System.EventHandler(this.SettingsForm_Load);

            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.tabLicense.ResumeLayout(false);
           
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtBargeExtension.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtbxdelay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtbxFrequency.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkbxplayonce.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxqueue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxoutbound.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkboxinbound.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbQueue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtnGrpList.Properties)).EndInit();
            this.tabAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
