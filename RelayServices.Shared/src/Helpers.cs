/*
 * Static helpers: one reads the process's current directory and swallows any failure, and the
 * other two convert strings to and from standard Base64 over their UTF-8 bytes.
 */
using System;
using System.IO;
using System.Text;

namespace RelayServices.Shared
{
    public static class Helpers
    {
        public static string GetPathToContentRoot()
        {
            // Stays empty when GetCurrentDirectory throws, so callers get an empty string rather
            // than an exception.
            var path = string.Empty;
            try
            {
                path = Directory.GetCurrentDirectory();
            }
            catch (Exception)
            {

            }
            return path;
        }

        public static string Base64UrlEncode(string originalString)
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(originalString);
            string base64String = System.Convert.ToBase64String(plainTextBytes);
            return base64String;
        }

        public static string Base64UrlDecode(string originalString)
        {
            // Throws FormatException when the input is not valid standard Base64.
            var base64EncodedBytes = System.Convert.FromBase64String(originalString);
            var decodedString = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
            return decodedString;
        }
    }
}
