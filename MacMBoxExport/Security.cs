using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MacMBoxExport
{
    /// <summary>
    /// Encrypts the lines of the config and info files: AES with a 256-bit key made from the key
    /// text by SHA-256, a fresh IV in front of the cipher text, all in Base64.
    /// </summary>
    public static class Security
    {
        public static string Encrypt(string text, string key)
        {
            using Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] cipher = aes.EncryptCbc(data, aes.IV);
            byte[] output = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(output, 0);
            cipher.CopyTo(output, aes.IV.Length);
            return Convert.ToBase64String(output);
        }

        /// <summary>
        /// The readers also pass lines that were never encrypted (the info file's first line), so
        /// text that does not decrypt with the key gives an empty string.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                using Aes aes = Aes.Create();
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] input = Convert.FromBase64String(text);
                byte[] data = aes.DecryptCbc(input.AsSpan(16), input.AsSpan(0, 16));
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}
