/*
 * Encrypts UTF-8 text to Base64 and decrypts it back with AES, building a fresh Aes object on each
 * call from a pass phrase, salt and IV given as text. Encrypt always uses the built-in values. The
 * four-argument Decrypt lets a caller supply its own, and any null falls back to the built-in one.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TordeLix
{
    /// <summary>
    /// AES over Base64 text. The key comes from the pass phrase and salt; null means the default of
    /// each. An empty input gives an empty string.
    /// </summary>
    public static class AES
    {
        private const string DefaultPassPhrase = "TordeLix.VelroraKit";
        private const string DefaultSalt = "velrora-salt";
        private const string DefaultIV = "velrora-init-vec";

        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            using (var aes = Create(null, null, null))
            using (var encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string text)
        {
            return Decrypt(text, null, null, null);
        }

        public static string Decrypt(string text, string passPhrase, string salt, string iv)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            using (var aes = Create(passPhrase, salt, iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                // Text that is not valid Base64 throws FormatException here, before any
                // decryption.
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes Create(string passPhrase, string salt, string iv)
        {
            var aes = Aes.Create();
            // PBKDF2 with SHA-256 and 1000 iterations yields 32 bytes, so the cipher runs as
            // AES-256, and the same phrase and salt always give the same key.
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase ?? DefaultPassPhrase, Encoding.UTF8.GetBytes(salt ?? DefaultSalt), 1000, HashAlgorithmName.SHA256, 32);
            // MD5 gives 16 bytes, exactly the AES block size an IV needs.
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(iv ?? DefaultIV));
            return aes;
        }
    }
}
