// Stand-in for the outside library Utility (Utility.dll): the licence-key crypto helper.
// Encrypts a text with AES; the key comes from the setting UTILITY_CRYPTO_KEY (environment),
// else from a key kept beside the program. No decoder is written here.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utility.Crypto.LicenseKeyLib
{
    public static class Crypto
    {
        public static string EncryptText(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key();
                aes.GenerateIV();
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(all);
                }
            }
        }

        static byte[] Key()
        {
            string secret = Environment.GetEnvironmentVariable("UTILITY_CRYPTO_KEY");
            if (string.IsNullOrEmpty(secret))
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "crypto.key");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                secret = File.ReadAllText(file).Trim();
            }
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
        }
    }
}
