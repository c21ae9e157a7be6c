/*
 * Hosts a Windows service that starts a barge-in sound service only after a licence check and a
 * PBX version check both pass. OnStart calls AuthorizeStart, which opens a SQL connection for the
 * licence manager. It then checks the PBX version, either through the relay client in MySettings
 * (by way of Validate3CXVersion) or through VersionUtils. Once authorised, the one shared sound
 * service instance is started, and its settings are read only after it reports success.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.Threading.Tasks;
using BargeIn.Data;
using FenriTia.Common;
using FenriTia.Licensing;
using LanvoLix.AdvancedUtils;
using FenriTia.Logging;

namespace BargeIn.Service
{

    /// <summary>
    /// Derives from ServiceBase, so the service control manager drives it through OnStart and
    /// OnStop.
    /// </summary>
    public class RecordingBeep : ServiceBase
    {
        /// <summary>
        /// Reads the logger from appBase on every call; appBase is a field initializer, so it
        /// exists before the constructor runs.
        /// </summary>
        FenriTiaLogger Applog => appBase.Logger;
        // ReSharper disable once InconsistentNaming

        FenriTiaApplicationBase appBase = new FenriTiaApplicationBase();

        /// <summary>
        /// The same instance is started in OnStart and then asked to read its settings, so both
        /// calls act on one object.
        /// </summary>
        BargeInSoundService lib = new BargeInSoundService();
        LicenseClock MyLicenseClock;

        readonly FenriTiaLicenseManager MyFenriTiaLicenseManager = new FenriTiaLicenseManager();

        /// <summary>
        /// Created in InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components = null;

        public RecordingBeep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The container is released only on an explicit dispose, while the base class is always
        /// given the call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name the service control manager uses for this service.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }

        protected override void OnStart(string[] args)
        {
            Applog.WriteInfo("Starting 3CXBargeInSound Service");
            // If the licence or version check fails, OnStart returns here without starting the
            // sound service or reading settings.
            if (!AuthorizeStart())
            {
                Applog.WriteError("AuthorizeStart failed");
                return;
            }

            // Settings are read only after the sound service reports a successful start; a false
            // result stops the Windows service.
            if (!lib.StartService())
            {
                Applog.WriteInfo("Killing Service...");
                // Calling Stop from inside OnStart ends the service as soon as the sound service
                // refuses to start.
                Stop();
            }
            else
            {
                Applog.WriteInfo("Started 3CXBargeInSound Service");
                lib.ReadSettings();
            }
        }


        /// <summary>
        /// Only logs; nothing here stops or releases the sound service.
        /// </summary>
        protected override void OnStop()
        {
            Applog.WriteInfo("Stoping 3CXBargeInSound Service");
        }




        /// <summary>
        /// Returns true only when the licence passes and the PBX version matches; any exception is
        /// logged and yields false.
        /// </summary>
        public bool AuthorizeStart()
        {
            bool passed = false;
            try
            {
                // The connection lives only for the licence check and is disposed whether or not
                // the check passes.
                using (SqlConnection connection = new SqlConnection(MySettings.ConnectionString))
                {
                    // The out licence response is logged only when verification fails.
                    if (this.MyFenriTiaLicenseManager.AuthorizeStart(
                         "3CXRBV18",
                         "V18",
                         connection,
                         out string licenseResponse))
                    {
                        this.Applog.WriteInfo("Passed license key verification");
                        string pbxVersion = "18.0";
                        // Check that the PBX version matches the  version of this product
                        if(MySettings.UseCoreRelay)
                        {
                            // Blocks the start thread until the relay check finishes.
                            Task<bool> Validate = Task.Run<bool>(() => Validate3CXVersion("18.0"));
                            // Validate3CXVersion catches its own exceptions, so this Result gives
                            // false on failure rather than throwing.
                            bool validateResult = Validate.Result;

                            if (validateResult)
                            {
                                this.Applog.WriteInfo("Passed 3CX version verification: " + "18.0");
                                passed = true;
                            }
                            else
                            {
                                this.Applog.WriteError("Did not pass 3CX version verification.  Was expecting " + pbxVersion);
                            }
                        }
                        else
                        {
                            // An exception thrown here falls to the outer catch and leaves passed
                            // false.
                            if (VersionUtils.Validate3CXVersion(pbxVersion))
                            {
                                this.Applog.WriteInfo("Passed 3CX version verification: " + pbxVersion);
                                passed = true;
                            }
                            else
                            {
                                this.Applog.WriteError("Did not pass 3CX version verification.  Was expecting " + pbxVersion);
                            }
                        }
                    }
                    else
                    {
                        this.Applog.WriteError(string.Format("Did not pass license key verification: {0}", licenseResponse));
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with an empty message.
                this.Applog.WriteError(ex,"");
                passed = false;
            }

            return passed;
        }

        public bool Validate3CXVersion(string pbxVersion)
        {
            bool validated = false;
            try
            {
                // Blocks on the relay call. Any exception, including one rethrown by Result,
                // leaves the result false.
                Task<string> versionTask = Task.Run<string>(() => MySettings.rsClient.Get3CXVersion());
                // A null reply from the relay can never equal the expected version, so validation
                // fails.
                string result = versionTask.Result;
             
                
                // Plain string equality, so "18.0.15" or " 18.0" would not match "18.0".
                validated = pbxVersion == result;
            }

            
            catch (Exception)
            {
                

            }
            // False whenever the call threw or the strings differ.
            return validated;
        }
    }
}
