// Stand-in for the Encryption library's AES-then-HMAC helper: AES-256-CBC with a random IV, then
// HMAC-SHA256 over the payload, IV and ciphertext, all as one base64 string.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
    public static class AESThenHMAC
    {
        private const int KeyBytes = 32;
        private const int IvBytes = 16;
        private const int TagBytes = 32;

        public static string SimpleEncrypt(string secretMessage, byte[] cryptKey, byte[] authKey, byte[] nonSecretPayload = null)
        {
            CheckKeys(cryptKey, authKey);
            nonSecretPayload = nonSecretPayload ?? Array.Empty<byte>();
            var iv = RandomNumberGenerator.GetBytes(IvBytes);
            byte[] cipherText;
            using (var aes = Aes.Create())
            {
                aes.Key = cryptKey;
                cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(secretMessage), iv);
            }

            var message = new byte[nonSecretPayload.Length + IvBytes + cipherText.Length + TagBytes];
            nonSecretPayload.CopyTo(message, 0);
            iv.CopyTo(message, nonSecretPayload.Length);
            cipherText.CopyTo(message, nonSecretPayload.Length + IvBytes);
            var signed = message.Length - TagBytes;
            HMACSHA256.HashData(authKey, message.AsSpan(0, signed)).CopyTo(message, signed);
            return Convert.ToBase64String(message);
        }

        /// <summary>
        /// Returns null when the message is too short or its tag does not match.
        /// </summary>
        public static string SimpleDecrypt(string encryptedMessage, byte[] cryptKey, byte[] authKey, int nonSecretPayloadLength = 0)
        {
            CheckKeys(cryptKey, authKey);
            var message = Convert.FromBase64String(encryptedMessage);
            var signed = message.Length - TagBytes;
            if (signed < nonSecretPayloadLength + IvBytes)
                return null;

            var tag = HMACSHA256.HashData(authKey, message.AsSpan(0, signed));
            if (!CryptographicOperations.FixedTimeEquals(tag, message.AsSpan(signed)))
                return null;

            using (var aes = Aes.Create())
            {
                aes.Key = cryptKey;
                var iv = message.AsSpan(nonSecretPayloadLength, IvBytes);
                var cipherText = message.AsSpan(nonSecretPayloadLength + IvBytes, signed - nonSecretPayloadLength - IvBytes);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipherText, iv));
            }
        }

        private static void CheckKeys(byte[] cryptKey, byte[] authKey)
        {
            if (cryptKey?.Length != KeyBytes || authKey?.Length != KeyBytes)
                throw new ArgumentException($"Keys must be {KeyBytes} bytes.");
        }
    }
}
