using System;
using BelveNo.Business.Common;
using NHibernate;

/// <summary>
/// A session of its own, in a transaction when it is opened for updates; changes are kept only
/// when Commit is called before Dispose.
/// </summary>
internal sealed class UpdateSession : ISessionContext, IDisposable
{
  private readonly ISession _session;
  private readonly ITransaction _transaction;

  public UpdateSession(bool forUpdate)
  {
    _session = NHibernateSessionFactory.OpenSession();
    if (forUpdate)
    {
      _transaction = _session.BeginTransaction();
    }
  }

  public ISession Session
  {
    get { return _session; }
  }

  public void Commit()
  {
    _session.Flush();
    _transaction.Commit();
  }

  public void Dispose()
  {
    if (_transaction != null)
    {
      _transaction.Dispose();
    }
    _session.Dispose();
  }
}
