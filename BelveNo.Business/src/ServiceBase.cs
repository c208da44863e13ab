using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using NHibernate;

/// <summary>
/// Base of the helpers that work in the session of the caller's UpdateSession.
/// </summary>
internal abstract class ServiceBase
{
  private readonly ISessionContext _context;

  protected ServiceBase(ISessionContext context)
  {
    _context = context;
  }

  protected ISessionContext GetContext()
  {
    return _context;
  }

  protected ISession GetSession()
  {
    return _context.Session;
  }

  protected IUpcomingCache GetCacheProvider()
  {
    return IoC.Get<IUpcomingCache>();
  }
}
