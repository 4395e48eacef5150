using System;
using System.Security.Cryptography;
using System.Text;

namespace MacMBoxExport
{
    // The config file's line cipher: AES keyed by the SHA-256 of the key, a random IV before the text.
    public static class Security
    {
        public static string Encrypt(string text, string key)
        {
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            return Convert.ToBase64String(aes.IV) + ":" + Convert.ToBase64String(cipher);
        }

        public static string Decrypt(string text, string key)
        {
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            string[] parts = text.Split(':');
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(parts[1]), Convert.FromBase64String(parts[0])));
        }
    }
}
