using System;
using System.Collections.Generic;
using System.IO;

namespace BelveNo.Common
{
    /// <summary>
    /// Maps local paths to UNC paths of this machine's shares and back. Managed replacement for the
    /// Windows share enumeration: the shares are read from Samba's configuration file
    /// (or the one the "SambaConfigurationFile" environment variable names).
    /// </summary>
    public static class ShareExplorer
    {
        public static string SambaConfigurationFile = Environment.GetEnvironmentVariable("SambaConfigurationFile") ?? "/etc/samba/smb.conf";

        public static string GetUncPathForLocalPath(string localPath)
        {
            if (String.IsNullOrEmpty(localPath) || localPath.StartsWith(@"\\"))
            {
                return localPath;
            }
            string fullPath = Path.GetFullPath(localPath).TrimEnd(Path.DirectorySeparatorChar);
            foreach (KeyValuePair<string, string> share in GetShares())
            {
                string sharePath = share.Value.TrimEnd(Path.DirectorySeparatorChar);
                if (fullPath == sharePath || fullPath.StartsWith(sharePath + Path.DirectorySeparatorChar))
                {
                    string rest = fullPath.Substring(sharePath.Length).Replace(Path.DirectorySeparatorChar, '\\');
                    return @"\\" + Environment.MachineName + @"\" + share.Key + rest;
                }
            }
            return null;
        }

        public static string TryConvertUncToLocal(string uncPath)
        {
            if (String.IsNullOrEmpty(uncPath) || !uncPath.StartsWith(@"\\"))
            {
                return uncPath;
            }
            string[] parts = uncPath.Substring(2).Split(new[] { '\\' }, 3);
            if (parts.Length >= 2 && String.Equals(parts[0], Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                foreach (KeyValuePair<string, string> share in GetShares())
                {
                    if (String.Equals(share.Key, parts[1], StringComparison.OrdinalIgnoreCase))
                    {
                        return parts.Length == 3 ? Path.Combine(share.Value, parts[2].Replace('\\', Path.DirectorySeparatorChar)) : share.Value;
                    }
                }
            }
            return uncPath;
        }

        private static IEnumerable<KeyValuePair<string, string>> GetShares()
        {
            if (!File.Exists(SambaConfigurationFile))
            {
                yield break;
            }
            string section = null;
            foreach (string rawLine in File.ReadAllLines(SambaConfigurationFile))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (section != null && section != "global")
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0 && line.Substring(0, equals).Trim() == "path")
                    {
                        yield return new KeyValuePair<string, string>(section, line.Substring(equals + 1).Trim());
                    }
                }
            }
        }
    }
}
