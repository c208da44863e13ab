/*
 * Tracks checksum strings in an in-memory cache that is capped by a configured size, with each
 * entry expiring after an hour unused. Clear replaces the cache, and Dispose releases it.
 */
using System;
using System.Runtime.Caching;

namespace BelveNo.Recorder.Business.Components
{
  public class EpgChecksumCache : IEpgChecksumCache
  {
    private MemoryCache _cache;
    private bool _disposed = false;

    public EpgChecksumCache()
    {
      this.InitializeCache();
    }

    public bool Contains(string md5)
    {
      return _cache.Contains(md5);
    }

    public void Add(string md5)
    {
      // If the key is already present, Add leaves the existing entry and its expiry unchanged. The
      // stored time value is never read.
      _cache.Add(md5, DateTime.Now, new CacheItemPolicy() { SlidingExpiration = TimeSpan.FromHours(1.0) });
    }

    public void Remove(string md5)
    {
      _cache.Remove(md5);
    }

    public void Clear()
    {
      var oldCache = _cache;
      // The replacement is assigned first, so _cache never points at a disposed cache.
      this.InitializeCache();
      oldCache.Dispose();
    }

    private void InitializeCache()
    {
      System.Collections.Specialized.NameValueCollection limit = new System.Collections.Specialized.NameValueCollection();
      // MemoryCache reads this limit as a string, measured in megabytes.
      limit.Add("cacheMemoryLimitMegabytes", Properties.Settings.Default.EpgCacheMB.ToString());
      _cache = new MemoryCache("EpgChecksums", limit);
    }

    ~EpgChecksumCache()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        // From the finalizer, the cache is left to its own cleanup.
        if (disposing)
        {
          _cache.Dispose();
        }
      }
      _disposed = true;
    }
  }
}
