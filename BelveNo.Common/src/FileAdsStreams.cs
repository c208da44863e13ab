using System.Collections.Generic;
using System.IO;

namespace BelveNo.Common
{
    /// <summary>
    /// The alternate data streams of a file. Mono has no NTFS streams, so each stream is a file
    /// beside it named "file:stream", the name Windows gives the stream.
    /// </summary>
    public class FileAdsStreams
    {
        private readonly string _path;
        private readonly Dictionary<string, FileInfo> _streams = new Dictionary<string, FileInfo>();

        public FileAdsStreams(string path)
        {
            _path = path;
        }

        public void Add(string streamName)
        {
            _streams[streamName] = new FileInfo(_path + ":" + streamName);
        }

        public FileInfo this[string streamName]
        {
            get { return _streams[streamName]; }
        }
    }
}
