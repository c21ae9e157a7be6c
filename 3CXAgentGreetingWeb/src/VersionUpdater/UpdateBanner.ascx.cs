using FenriTia.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using static VersionUpdater.Updater;

namespace VersionUpdater
{
    public partial class Updater : System.Web.UI.UserControl
    {
        #region Props
        /// <summary>
        /// Installed version of the application
        /// </summary>
        public static string installedVer = string.Empty;
        /// <summary>
        /// Latest version as of the last refresh of the page
        /// </summary>
        public static string latestVer = string.Empty;  
        public static string downloadURL = string.Empty;   // Where to download the installer from
        public static string upToDate = string.Empty;   // The box to display when the application is upto date
        public static string installedColor = string.Empty;  // Color of the box displaying the installed version
        public static string latestColor = "green";  // Color of the box displaying the latest version
        /// <summary>
        /// Used to download the published product versions
        /// </summary>
        public static HttpClient client = new HttpClient();
        /// <summary>
        /// A private value used to contain the latest download link and version information
        /// </summary>
        private List<UpdaterProductVersions> downloadLink;  // Used to contain the latest download link and version information
        /// <summary>
        /// Contains the product code
        /// </summary>
        private string _prodCode;
        private string _ProdCodeLink;

        /// <summary>
        /// Product name taken from the published version list
        /// </summary>
        private static string _prodName;
        /// <summary>
        /// Sets wither or not the local application needs an update
        /// </summary>
        private bool _needsUpdate;

        #region Orientation
        /// <summary>
        /// Used to pass along the orientation of the Updater User Control
        /// </summary>
        public enum Orientation { Horizontal, Vertical };
        private Orientation _displayOrientation;
        #endregion
        #endregion

        #region Events

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    ProdCode = "3CXAGV18";
                    uptoTable.Visible = false;

                    installedVer = GetInstalledVersionNumber();
                    latestVer = System.Threading.Tasks.Task.Run(() => GetLatestVersionNumber()).Result;

                    // Set the user control display characteristics based on the DisplayOrientation property.
                    // This is used to allow for horizontal or vertical placement of the updater on the calling web page
                    if (DisplayOrientation == Orientation.Horizontal)
                    {
                        horizontalTable.Visible = true;
                        verticalTable.Visible = false;
                    }
                    else
                    {
                        horizontalTable.Visible = false;
                        verticalTable.Visible = true;
                    }


                    // Display the download anchor button if the latest version is greater than the installed version
                    if (IsLatestGreaterThanInstalled(installedVer, latestVer))
                    {
                        installedColor = "red";
                        NeedsUpdate = true;
                    }
                    else
                    {
                        installedColor = "green";
                        uptoTable.Visible = true;
                        upToDate = "Up to date";
                        NeedsUpdate = false;
                        horizontalTable.Visible = false;    // No need to display if the installed version is up to date
                        verticalTable.Visible = false;     // No need to display if the installed version is up to date
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Properties

        public string ProdCode
        {
            get { return _prodCode; }
            set { _prodCode = value; }
        }
        public string ProdCodeLink
        {
            get { return _ProdCodeLink; }
            set { _ProdCodeLink = value; }
        }

        private static string ProdName
        {
            get { return _prodName; }
            set { _prodName = value; }
        }

        public bool NeedsUpdate
        {
            get { return _needsUpdate; }
            set { _needsUpdate = value; }
        }

        public Orientation DisplayOrientation
        {
            get { return _displayOrientation; }
            set { _displayOrientation = value; }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Function to get the product version of the installer application
        /// </summary>
        /// <returns>The build number of the installer application</returns>
        protected string GetInstalledVersionNumber()
        {
            // Built in a local, so concurrent requests don't append to each other's text.
            string installedVer = string.Empty;
            try
            {
                // Pick the current version of the application
                installedVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // Split out everything but the last digit
                string[] parts = installedVer.Split(new char[] { '.' });
                installedVer = string.Empty;
                for (int i = 0; i < parts.Count(); i++)
                {
                    if (i >= 3)
                        break;

                    installedVer += parts[i] + ".";
                }

                // Remove the last decimal from the return string
                if (installedVer.Length > 1)
                    installedVer = installedVer.Substring(0, installedVer.Length - 1);

            }
            catch (Exception ex)
            {
            }

            return installedVer;
        }

        /// <summary>
        /// Asynchronous method that downloads the latest VT release versions
        /// </summary>
        public async void ResulJson()
        {
            try
            {
                using (var response = await client.GetAsync("https://updates.example/Downloads/Updater/ProductVersions.json", HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();

                    if (response.Content != null && response.Content.Headers.ContentType.MediaType == "application/json")
                    {
                        var result = await response.Content.ReadAsStreamAsync();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Function to get the product version of the latest installer application
        /// </summary>
        /// <returns>The build number of the installer application</returns>
        protected string GetLatestVersionNumber()
        {
            string result = string.Empty;
            try
            {
                using (var webClient = new WebClient())
                {
                    // Fix a problem where the server wasn't using the latest TLS version
                    if (!ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12))
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    }

                    string versionsJson = webClient.DownloadString("https://updates.example/Downloads/Updater/ProductVersions.json");
                    List<UpdaterProductVersions> list = JsonConvert.DeserializeObject<List<UpdaterProductVersions>>(versionsJson);
                    downloadLink = list.Where(a => a.ProductCode == ProdCode).ToList();
                    
                    if (downloadLink.Count() > 0)
                    {
                        result = downloadLink[0].Version.ToString();
                        ProdName = downloadLink[0].ProductName.ToString();
                        downloadURL = downloadLink[0].DownloadURL.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return result;
        }

        /// <summary>
        /// Function to compare the latest version to the installed version
        /// </summary>
        /// <param name="installedVer">The installed application version number</param>
        /// <param name="latestVer">The latest application version number</param>
        /// <returns>True or False based on comparison of the application version numbers</returns>
        protected bool IsLatestGreaterThanInstalled(string installedVer, string latestVer)
        {
            // A latest version that can't be read, such as the empty one of a failed download, is not newer.
            bool answer = false;

            try
            {
                string[] installedParts = installedVer.Split(new char[] { '.' });
                string[] latestParts = latestVer.Split(new char[] { '.' });

                if (installedParts.Count() > 0 && latestParts.Count() > 0)
                {
                    if (Convert.ToInt32(latestParts[0]) <= Convert.ToInt32(installedParts[0]))
                        answer = false;
                    else
                        answer = true;
                }

                if (installedParts.Count() > 1 && latestParts.Count() > 1
                    && Convert.ToInt32(latestParts[0]) == Convert.ToInt32(installedParts[0]))
                {
                    if (Convert.ToInt32(latestParts[1]) <= Convert.ToInt32(installedParts[1]))
                        answer = false;
                    else
                        answer = true;
                }

                if (installedParts.Count() > 2 && latestParts.Count() > 2
                    && Convert.ToInt32(latestParts[0]) == Convert.ToInt32(installedParts[0])
                    && Convert.ToInt32(latestParts[1]) == Convert.ToInt32(installedParts[1]))
                {
                    if (Convert.ToInt32(latestParts[2]) <= Convert.ToInt32(installedParts[2]))
                        answer = false;
                    else
                        answer = true;
                }
            }

            catch (Exception ex)
            {
            }

            return answer;
        }




        // MsgBox-like dialog on websearvisor
        protected void ChoiceShow(string BodyText, string HeaderText = "", string Icon = "Question.png", int width = 250)
        {
            try
            {
                pcDownloadBox.HeaderText = HeaderText;
                pcDownloadBox.Width = width;
                lblChoiceBodyText.Text = BodyText;
                iChoiceImage.ImageUrl = "~/Images/" + Icon;
                pcDownloadBox.ShowOnPageLoad = true;
                upChoiceBox.Update();
            }
            catch (Exception ex)
            {
                // Nothing to do here
            }
        }

        protected void btnYes_Click(object sender, EventArgs e)
        {
            pcDownloadBox.ShowOnPageLoad = false;
        }
        protected void btnNo_Click(object sender, EventArgs e)
        {
            pcDownloadBox.ShowOnPageLoad = false;
        }

        protected void lbDownload_Click(object sender, EventArgs e)
        {
            var text = new StringBuilder();
            text.Append("A newer version of <b>" + ProdName + "</b> is available for download. Only the system administrator can update this tool.<br /><br />");
            text.Append("To update to the latest version, download the installer to the LanvoLix server and follow the installation guide.<br /><br />");

            ChoiceShow(text.ToString(), "A new version is available", "Question.png", 300);
        }
        #endregion
    }

    public class UpdaterProductVersions
    {
        public string TCX { get; set; }
        public string ProductName { get; set; }
        public string Version { get; set; }
        public string DownloadURL { get; set; }
        public string ProductCode { get; set; }
    }
}
