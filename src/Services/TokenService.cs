using Plugin.DeviceInfo;
using GALNOREL.Interfaces;
using System;
using System.Linq;
using Utils;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    public class TokenService : ITokenService
    {
        public TokenService()
        {
        }

        /// <summary>
        /// Generate a token made of the UTC timestamp (yyyyMMddHHmmss) plus the device Id, AES-encrypted with a cyphering key (yyyyMMdd) and a random 16 bytes salt, both returned Base64 encoded
        /// </summary>
        public string GetToken(out string resSalt)
        {
            var timeStamp = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            var cypheringKey = DateTime.UtcNow.ToString("yyyyMMdd");
            var deviceToken = CrossDeviceInfo.Current.Id;

            // The timestamp is always 14 digits, so the device Id starts at character 14.
            string unsaltedToken = string.Concat(timeStamp, deviceToken);

            // A new salt is made for each token. It is returned through resSalt because decrypting
            // needs the same salt and the date key.
            byte[] salt = Crypto.CreateSalt(16);
            var saltedToken = Convert.ToBase64String(Crypto.EncryptAes(unsaltedToken, cypheringKey, salt));

            resSalt = Convert.ToBase64String(salt);
            return saltedToken;
        }
    }
}
