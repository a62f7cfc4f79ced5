/*
 * Encrypts and decrypts strings with AES in CBC mode with PKCS7 padding. The key string becomes
 * UTF-8 bytes that are fitted to an accepted AES key length, and the cipher bytes travel as
 * Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Tools.WorkWithFiles
{
    /// <summary>
    /// AES encryption of short strings (money, saved values) with a 16-, 24- or 32-byte key (another length is cut or padded to one); the result is Base64.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string plainText, string key)
        {
            using (var aes = Create(key))
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            using (var aes = Create(key))
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static Aes Create(string key)
        {
            var aes = Aes.Create();
            var keyBytes = Encoding.UTF8.GetBytes(key);
            // Lengths of 16, 24 and 32 are used as they are. Others are resized: a 3-byte key is
            // padded with zeros to 16, a 20-byte key to 32, and a 40-byte key is cut to 32.
            if (keyBytes.Length != 16 && keyBytes.Length != 24 && keyBytes.Length != 32)
            {
                Array.Resize(ref keyBytes, keyBytes.Length < 16 ? 16 : 32);
            }
            aes.Key = keyBytes;
            // A fixed IV of sixteen zero bytes is used in both directions, so no IV is stored with
            // the text. The same text and key always give the same Base64.
            aes.IV = new byte[16];
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
