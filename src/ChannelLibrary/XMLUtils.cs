/*
 * Turns an encrypted channel file back into its XML text; TestFiles.Encrypt uses the same Key and
 * IV, so changing either makes existing files unreadable.
 */
using System.Security.Cryptography;
using System.Text;

namespace ChannelLibrary
{
    /// <summary>
    /// Channel files are UTF-8 XML encrypted with AES-128-CBC and PKCS7 padding under Key and IV.
    /// </summary>
    public class XMLUtils
    {
        internal static readonly byte[] Key =
            { 0x4D, 0x53, 0x14, 0x69, 0x2C, 0x68, 0x76, 0x2f, 0x06, 0x0A, 0x49, 0x3c, 0x32, 0x7E, 0x18, 0x30 };
        internal static readonly byte[] IV =
            { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xaa, 0xbb, 0xcc, 0xdd, 0xee, 0xff };

        public static string DecryptString(byte[] encrypted)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                // Decrypts the whole buffer in one call and strips the padding; corrupt or
                // truncated input throws CryptographicException.
                byte[] plain = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
