using BelveNo.Business.Cache;
using BelveNo.Business.Common;

/// <summary>
/// Base of the helpers that open their own sessions.
/// </summary>
internal abstract class ProcessorBase
{
  protected IUpcomingCache CacheProvider
  {
    get { return IoC.Get<IUpcomingCache>(); }
  }
}
