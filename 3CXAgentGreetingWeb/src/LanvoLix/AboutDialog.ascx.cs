using FenriTia.Common;
using System;

namespace LanvoLix
{
    /// <summary>
    /// Summary description for AboutDialog
    /// </summary>
    public partial class AboutDialog : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            lblProduct.Text = FenriTiaAssemblyInfo.AssemblyProduct;
            lblVersion.Text = FenriTiaAssemblyInfo.AssemblyVersion;
            lblCopyRight.Text = FenriTiaAssemblyInfo.AssemblyCopyright;
        }
    }
}
