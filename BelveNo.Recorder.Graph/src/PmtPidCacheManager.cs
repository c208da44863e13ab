using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// This class tries to determine the Program Map Table PID of a service.
    /// It tries to retrieve it from a location on disk, if that is not possible, it returns -1.
    /// </summary>
    internal class PmtPidCacheManager
    {
        #region Private member vars

        // We map ONID, TSID and SID to a PMT PID
        private Dictionary<string, int> _pidCache = new Dictionary<string,int>();

        private static string _cachePath;

        #endregion        

        #region Constructor

        /// <summary>
        /// Runs once per process and makes sure the cache directory exists before any lookup.
        /// </summary>
        static PmtPidCacheManager()
        {
            _cachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BELVENO\TsCache");
            if (!Directory.Exists(_cachePath))
            {
                Directory.CreateDirectory(_cachePath);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks memory first, then the disk file. Returns -1 when neither has the service or on
        /// any error, such as an unparsable file.
        /// </summary>
        public int GetPmtPid(ITuning tuning)
        {
            try
            {
                string cacheKey = GetTuningPmtPidCacheKey(tuning);
                if (_pidCache.ContainsKey(cacheKey))
                {
                    return _pidCache[cacheKey];
                }
                
                string cacheFileName = GetTuningCacheFileName(cacheKey);
                if (File.Exists(cacheFileName))
                {
                    // Found a cache file.
                    using (TextReader reader = new StreamReader(cacheFileName))
                    {
                        // It just contains the PMT PID.
                        int pmtPid = Int32.Parse(reader.ReadLine());
                        // Later lookups for this service skip the file.
                        _pidCache[cacheKey] = pmtPid;   // Place in local cache
                        return pmtPid;
                    }
                }
            }
            catch
            {
            }
            return -1;
        }

        public void SetPmtPid(ITuning tuning, int pid)
        {
            string cacheKey = GetTuningPmtPidCacheKey(tuning);
            // Once a key is in memory, whether set here or read from disk by GetPmtPid, a
            // different pid is ignored and the file is not rewritten.
            if (!_pidCache.ContainsKey(cacheKey))
            {
                _pidCache[cacheKey] = pid;
                // The file is written on the thread pool and write errors are swallowed. The
                // in-memory value is used either way.
                ThreadPool.QueueUserWorkItem(new WaitCallback(UpdatePmtCache), new UpdatePmtCacheArgs { PmtPid = pid, CacheKey = cacheKey });
            }
        }

        #endregion

        #region Private methods

        private static void UpdatePmtCache(object args)
        {
            var updateArgs = (UpdatePmtCacheArgs)args;
            try
            {
                string cacheFileName = GetTuningCacheFileName(updateArgs.CacheKey);
                using (TextWriter writer = new StreamWriter(cacheFileName, false))
                {
                    writer.WriteLine(updateArgs.PmtPid.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each id becomes at least four lowercase hex digits. For example, ONID 8468, TSID 4 and
        /// SID 4164 give "2114-0004-1044".
        /// </summary>
        private static string GetTuningPmtPidCacheKey(ITuning tuning)
        {
            // 0xXXXX-0xXXXX-0xYYYY
            return String.Format("{0:x4}-{1:x4}-{2:x4}", tuning.ONID, tuning.TSID, tuning.SID);
        }

        private static string GetTuningCacheFileName(string key)
        {
            // For example, "PMT-2114-0004-1044.txt" in the cache directory.
            return Path.Combine(_cachePath, @"PMT-"  + key + @".txt");
        }

        #endregion

        #region Helper class

        private class UpdatePmtCacheArgs
        {
            public int PmtPid { get; set; }
            public string CacheKey { get; set; }
        }

        #endregion
    }
}
