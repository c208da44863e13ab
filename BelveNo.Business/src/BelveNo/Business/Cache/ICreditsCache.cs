using BelveNo.BusinessEntities;

namespace BelveNo.Business.Cache
{
  public interface ICreditsCache
  {
    bool TryGetId(string fullName, out int creditId);
    void Store(Credit credit);
    void Clear();
  }
}
