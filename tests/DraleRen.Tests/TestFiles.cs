using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ChannelLibrary;
using DraleRen;
using Xunit;

// Program's lists and user fields are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraleRen.Tests
{
    /// <summary>
    /// A folder standing in for the one beside the exe, and channel files encrypted as the program reads them.
    /// </summary>
    static class TestFiles
    {
        public static string NewAppFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "draleren-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            typeof(Program).GetField("appPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            return dir;
        }

        public static byte[] Encrypt(string xml)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(XMLUtils.Key, XMLUtils.IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(xml);
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        public static string Channel(int id, string name, DateTime lastAccess)
        {
            return string.Format("<channel id=\"{0}\" name=\"{1}\" country=\"UK\" url=\"http://x/{0}\" category=\"News\" version=\"1\" lastaccess=\"{2:s}\" />",
                id, name, lastAccess);
        }

        public static void WriteList(string dir, string file, params string[] channels)
        {
            File.WriteAllBytes(Path.Combine(dir, file), Encrypt("<channels>" + string.Concat(channels) + "</channels>"));
        }
    }
}
