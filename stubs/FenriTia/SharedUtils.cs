// Stand-in for FenriTia.Common.Utils.SharedUtils (the maker's library): the parsing helpers the
// parts call.
using System;

namespace FenriTia.Common.Utils
{
    /// <summary>What ParseBoolean answers for text that is neither true nor false.</summary>
    public enum ParseBooleanDefault
    {
        False,
        True
    }

    public static class SharedUtils
    {
        public static bool ParseBoolean(string value) => ParseBoolean(value, ParseBooleanDefault.False);

        /// <summary>"true", "yes", "1" (any case) are true; "false", "no", "0" are false; anything else gives the default.</summary>
        public static bool ParseBoolean(string value, ParseBooleanDefault defaultValue)
        {
            switch ((value ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "true":
                case "yes":
                case "1":
                    return true;
                case "false":
                case "no":
                case "0":
                    return false;
                default:
                    return defaultValue == ParseBooleanDefault.True;
            }
        }

        /// <summary>Ends the running processes of an installer, so that it changes no file the program uses.</summary>
        public static void KillInstaller(string processName)
        {
            foreach (var process in System.Diagnostics.Process.GetProcessesByName(processName.Trim()))
            {
                try { process.Kill(); }
                catch (Exception) { }
            }
        }

        /// <summary>The number in the text, or 0 when there is none.</summary>
        public static int ParseInt32(string value)
        {
            return int.TryParse(value, out int result) ? result : 0;
        }
    }
}
