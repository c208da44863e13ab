using NHibernate;

namespace BelveNo.Business.Common
{
  public interface ISessionContext
  {
    ISession Session { get; }
  }
}
