/*
 * Turns a password into a prefixed Base64 string and back with AES. EncryptPassword lets
 * Aes.Create pick a fresh IV, puts that IV in front of the ciphertext and adds Prefix.
 * DecryptPassword strips the prefix, reads the IV back from the first block and decrypts the rest.
 * Both use one key that is derived once from a fixed string. IsEncrypted looks only at the prefix,
 * not at whether the rest decodes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Belveza.Security
{
    /// <summary>
    /// Reversible password encryption (AES with a fixed application key and a random IV).
    /// An encrypted value starts with a prefix that IsEncrypted recognises.
    /// </summary>
    public static class Utils
    {
        private const string Prefix = "{AES}";
        /// <summary>
        /// SHA-256 yields 32 bytes, so every Aes instance here runs with a 256-bit key.
        /// </summary>
        private static readonly byte[] s_key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Belveza.Security.Utils/password"));

        public static bool IsEncrypted(string value)
        {
            return value != null && value.StartsWith(Prefix, StringComparison.Ordinal);
        }

        public static string EncryptPassword(string password)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = s_key;
                byte[] plain = Encoding.UTF8.GetBytes(password);
                // Aes.Create defaults to CBC with PKCS7 padding, so the cipher fills whole 16-byte
                // blocks: a 5-byte password gives 16 bytes of cipher, and 32 bytes once the IV is
                // in front.
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, aes.IV.Length);
                return Prefix + Convert.ToBase64String(data);
            }
        }

        public static string DecryptPassword(string encryptedPassword)
        {
            // Substring expects the five-character prefix to be there, so callers check
            // IsEncrypted first. Without the prefix, the first five characters are cut off and
            // Base64 decoding or decryption throws.
            byte[] data = Convert.FromBase64String(encryptedPassword.Substring(Prefix.Length));
            using (Aes aes = Aes.Create())
            {
                // BlockSize is 128 bits, so the IV is the first 16 bytes, the same count
                // EncryptPassword wrote.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.Key = s_key;
                aes.IV = iv;
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
            }
        }
    }
}
