// Stand-in for the maker's string encryption (FenriTia.Common.Extensions): AES with a random IV,
// keyed by this machine and program, as Base64 text (the log-in page's remember-me cookie).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenriTia.Common.Extensions
{
    public static class QuickCrypt
    {
        private static byte[] Key()
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + AppDomain.CurrentDomain.BaseDirectory));
        }

        public static string QuickEncrypt(this string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key();
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plainText ?? "");
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>The plain text, or an empty string when the text was not encrypted here.</summary>
        public static string QuickDecrypt(this string encryptedText)
        {
            try
            {
                byte[] data = Convert.FromBase64String(encryptedText);
                using (var aes = Aes.Create())
                {
                    aes.Key = Key();
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
