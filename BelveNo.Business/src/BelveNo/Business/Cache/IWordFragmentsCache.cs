using BelveNo.BusinessEntities;

namespace BelveNo.Business.Cache
{
  public interface IWordFragmentsCache
  {
    bool TryGet(string fragment, out WordFragment wordFragment);
    void Store(WordFragment wordFragment);
    void Clear();
  }
}
