// Stand-in for LanvoLix.Common.Utils.SharedUtils (the maker's library): only DeObfuscate, which the
// relay client calls on the voicemail PIN. The encoding is plain Base64 of the UTF-8 text; the relay
// stand-in encodes PINs the same way.
using System;
using System.Text;

namespace LanvoLix.Common.Utils
{
    public static class SharedUtils
    {
        /// <summary>Reverses the relay's PIN encoding; returns an empty string for text that is not encoded.</summary>
        public static string DeObfuscate(string obfuscated)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(obfuscated));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }
    }
}
