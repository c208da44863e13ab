// Stands in for the RTSP streaming engine, which is not part of the source: it keeps the
// registered files and their stream URLs, but streams nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.StreamingServer.DataContracts;

namespace BelveNo.StreamingServer.ServiceImplementation
{
    public class LockedSingleton
    {
        private static readonly LockedSingleton _instance = new LockedSingleton();
        private readonly Dictionary<string, ActiveStreamInfo> _streams = new Dictionary<string, ActiveStreamInfo>();
        private bool _started;

        public static LockedSingleton GetInstance()
        {
            return _instance;
        }

        public void Start()
        {
            lock (_streams) { _started = true; }
        }

        public void Stop()
        {
            lock (_streams) { _started = false; _streams.Clear(); }
        }

        public bool IsReadyForStreaming()
        {
            lock (_streams) { return _started; }
        }

        public string AddFile(string filePath, string rtspUrlSuffix)
        {
            lock (_streams)
            {
                var info = new ActiveStreamInfo { FilePath = filePath, RtspUrl = "rtsp://" + Environment.MachineName + "/" + rtspUrlSuffix };
                _streams[rtspUrlSuffix] = info;
                return info.RtspUrl;
            }
        }

        /// <summary>
        /// Takes the full URL or only its last part, the stream's suffix.
        /// </summary>
        public void RemoveFile(string rtspUrl)
        {
            lock (_streams) { _streams.Remove(rtspUrl.Substring(rtspUrl.LastIndexOf('/') + 1)); }
        }

        public IList<ActiveStreamInfo> GetActiveStreams()
        {
            lock (_streams) { return _streams.Values.ToList(); }
        }
    }
}
