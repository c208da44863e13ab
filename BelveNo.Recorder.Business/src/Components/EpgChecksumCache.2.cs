/*
 * Keeps a set of checksum strings in a named MemoryCache whose memory limit comes from the
 * EpgCacheMB setting, each entry expiring after an hour without access. Clear swaps in a new cache
 * instead of emptying the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using BelveNo.Recorder.Business.Properties;

namespace BelveNo.Recorder.Business.Components
{
    public class EpgChecksumCache : IEpgChecksumCache, IDisposable
    {
        private MemoryCache _cache;

        public EpgChecksumCache()
        {
            InitializeCache();
        }

        public bool Contains(string md5)
        {
            return _cache.Contains(md5);
        }

        public void Add(string md5)
        {
            // The stored time is not read by Contains, and MemoryCache.Add leaves an existing key
            // unchanged.
            _cache.Add(md5, DateTime.Now, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromHours(1) });
        }

        public void Remove(string md5)
        {
            _cache.Remove(md5);
        }

        public void Clear()
        {
            // The new cache is assigned before the old one is disposed, so calls arriving
            // meanwhile use a live instance.
            MemoryCache cache = _cache;
            InitializeCache();
            cache.Dispose();
        }

        private void InitializeCache()
        {
            var config = new System.Collections.Specialized.NameValueCollection();
            config.Add("cacheMemoryLimitMegabytes", Settings.Default.EpgCacheMB.ToString());
            _cache = new MemoryCache("EpgChecksums", config);
        }

        #region IDisposable Members

        private bool _disposed = false;

        ~EpgChecksumCache()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cache is disposed only on an explicit Dispose call, not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _cache.Dispose();
                }
            }
            this._disposed = true;
        }

        #endregion
    }
}
