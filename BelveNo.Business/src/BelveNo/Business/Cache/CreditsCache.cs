/*
 * Maps credit full names to credit ids, ignoring letter case by lowercasing with the invariant
 * culture on both store and lookup. A later Store for the same name overwrites the earlier id.
 */
using System.Collections.Generic;
using BelveNo.BusinessEntities;

namespace BelveNo.Business.Cache
{
  public class CreditsCache : ICreditsCache
  {
    private Dictionary<string, int> _cache = new Dictionary<string, int>();

    public CreditsCache()
    {
    }

    public bool TryGetId(string fullName, out int creditId)
    {
      return _cache.TryGetValue(fullName.ToLowerInvariant(), out creditId);
    }

    public void Store(Credit credit)
    {
      _cache[credit.FullName.ToLowerInvariant()] = credit.CreditId;
    }

    public void Clear()
    {
      _cache.Clear();
    }
  }
}
