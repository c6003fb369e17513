// Stand-in for the Encryption library's AES-then-HMAC helper. (Declared; the save-data work fills it.)
using System;

namespace Encryption
{
    public static class AESThenHMAC
    {
        public static string SimpleEncrypt(string secretMessage, byte[] cryptKey, byte[] authKey, byte[] nonSecretPayload = null) => throw new NotImplementedException();
        public static string SimpleDecrypt(string encryptedMessage, byte[] cryptKey, byte[] authKey, int nonSecretPayloadLength = 0) => throw new NotImplementedException();
    }
}
