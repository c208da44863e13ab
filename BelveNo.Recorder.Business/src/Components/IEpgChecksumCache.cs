using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;
using System.Collections.Concurrent;

namespace BelveNo.Recorder.Business.Components
{
	/// <summary>
	/// Interface to check for a previously seen MD5 checksum on EPG data.
	/// </summary>
	public interface IEpgChecksumCache
	{

    /// <summary>
    /// Determines whether the cache contains the specified MD5 checksum.
    /// </summary>
    /// <param name="md5">The MD5 checksum.</param>
    /// <returns>
    ///   <c>true</c> if this cache contains the specified MD5; otherwise, <c>false</c>.
    /// </returns>
    bool Contains(string md5);

    /// <summary>
    /// Adds the specified MD5 checksum to the cache.
    /// </summary>
    /// <param name="md5">The MD5 checksum.</param>
    void Add(string md5);

    /// <summary>
    /// Removes the specified MD5 checksum from the cache.
    /// </summary>
    /// <param name="md5">The MD5 checksum.</param>
    void Remove(string md5);

    /// <summary>
    /// Clears all checksums from this instance.
    /// </summary>
    void Clear();

  }
}
