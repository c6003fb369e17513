/*
 * Encrypted storage for userdata strings. CreateInstance returns the AES-then-HMAC implementation,
 * which writes one length-prefixed string through BinaryWriter and reads it back with BinaryReader
 * over UnifiedIO streams. The GetCryptKey and GetAuthKey delegates supply the key text, which is
 * UTF-8 encoded on every call, and both must be assigned before any read or write.
 */
using System;
using System.IO;
using System.Text;
using Encryption;
using UnifiedIO;
using UnityEngine;

namespace LegacyUserdataNamespace
{
    public abstract class UserdataIO
    {
        public static UserdataIO CreateInstance()
        {
            return new AESThenHMACUserdataIO();
        }

        public abstract bool WriteToFile(string relativePath, string data);
        public abstract bool ReadFromFile(string relativePath, out string data);
    }

    public class AESThenHMACUserdataIO : UserdataIO
    {
        public static Func<string> GetCryptKey;
        public static Func<string> GetAuthKey;

        public override bool ReadFromFile(string relativePath, out string data)
        {
            using (var stream = new BinaryReader(UnifiedIO.File.GetReadStream(relativePath)))
            {
                try
                {
                    // Exceptions here, such as from decryption or an unassigned key delegate, are
                    // printed and reported as false with null data; errors while opening the
                    // stream happen outside the try and propagate to the caller.
                    data = AESThenHMAC.SimpleDecrypt(stream.ReadString(), getCryptKey(), getAuthKey());
                    return true;
                }
                catch (Exception e)
                {
                    MonoBehaviour.print("Couldn't decrypt userdata!\n" + e );
                    data = null;
                    return false;
                }
            }
        }

        public override bool WriteToFile(string relativePath, string data)
        {
            // Creates the parent folder first, so that opening the write stream has a directory to
            // write into.
            UnifiedIO.Directory.Create(System.IO.Path.GetDirectoryName(relativePath));
            using (var stream = new BinaryWriter(UnifiedIO.File.GetWriteStream(relativePath)))
            {
                try
                {
                    var encryptedData = AESThenHMAC.SimpleEncrypt(data, getCryptKey(), getAuthKey());
                    stream.Write(encryptedData);
                    return true;
                }
                catch (Exception e)
                {
                    MonoBehaviour.print("Couldn't encrypt userdata!\n" + e );
                    return false;
                }
            }
        }

        byte[] getCryptKey()
        {
            return Encoding.UTF8.GetBytes(GetCryptKey());
        }

        byte[] getAuthKey()
        {
            return Encoding.UTF8.GetBytes(GetAuthKey());
        }
    }
}
