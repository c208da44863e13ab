/*
 * Runs four native SQL statements taken from StringLookup, binding the given id to the same named
 * parameter in each, and then flushes the session.
 */
using BelveNo.Business.Common;
using System;

internal sealed class GuidDataRemover : ServiceBase
{
  public GuidDataRemover(ISessionContext context)
    : base(context)
  {
  }

  public void DeleteDataByGuid(Guid id)
  {
    GetSession().CreateSQLQuery(StringLookup.Get(-2013753904))
      .SetGuid(StringLookup.Get(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.Get(-2013754085))
      .SetGuid(StringLookup.Get(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.Get(-2013754018))
      .SetGuid(StringLookup.Get(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.Get(-2013753724))
      .SetGuid(StringLookup.Get(-2013747046), id)
      .ExecuteUpdate();
    // Flushing writes any pending session changes once all four statements have run.
    GetSession().Flush();
  }
}
