using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BelveNo.Common
{
    public static class Utility
    {
        private static readonly char[] _invalidFileNameChars =
            Path.GetInvalidFileNameChars().Union("\"<>|:*?\\/".ToCharArray()).ToArray();

        public static string ByteArrayToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }

        public static string StringToMD5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return ByteArrayToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? String.Empty)));
            }
        }

        public static string MakeValidFileName(string fileName)
        {
            var builder = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                builder.Append(Array.IndexOf(_invalidFileNameChars, c) >= 0 ? '_' : c);
            }
            return builder.ToString();
        }
    }
}
