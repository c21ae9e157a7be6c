// Stand-in for FenriTia.Common.FenriTiaAssemblyInfo (the maker's library): the running site's (or
// program's) product name, version and copyright, read from its assembly.
using System.Reflection;
using System.Web;

namespace FenriTia.Common
{
    public static class FenriTiaAssemblyInfo
    {
        /// <summary>The web site's code-behind assembly (its Global class), or else the program's.</summary>
        private static Assembly Assembly =>
            HttpContext.Current?.ApplicationInstance?.GetType().BaseType?.Assembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

        public static string AssemblyProduct => Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? "";

        public static string AssemblyVersion => Assembly.GetName().Version.ToString();

        public static string AssemblyCopyright => Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";
    }
}
