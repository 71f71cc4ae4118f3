using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    /// <summary>
    /// Token encryption shared with the web service. Scheme: AES-256-CBC with PKCS7 padding over
    /// the UTF-8 bytes of the text; the 32-byte key and the 16-byte IV are the first 48 bytes of
    /// PBKDF2 (Rfc2898DeriveBytes, HMAC-SHA1, 1000 iterations) of the key text with the salt.
    /// </summary>
    public static class Crypto
    {
        private const int Iterations = 1000;

        /// <summary>
        /// Random bytes from a cryptographic generator.
        /// </summary>
        public static byte[] CreateSalt(int length)
        {
            var salt = new byte[length];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(salt);
            }
            return salt;
        }

        public static byte[] EncryptAes(string text, string key, byte[] salt)
        {
            using (var aes = CreateAes(key, salt))
            using (var encryptor = aes.CreateEncryptor())
            using (var output = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    cryptoStream.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }

        internal static Aes CreateAes(string key, byte[] salt)
        {
            var aes = Aes.Create();
            using (var derived = new Rfc2898DeriveBytes(key, salt, Iterations))
            {
                aes.Key = derived.GetBytes(32);
                aes.IV = derived.GetBytes(16);
            }
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
