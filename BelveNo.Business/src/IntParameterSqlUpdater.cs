/*
 * Runs one native SQL update taken from StringLookup, binding the given int to a named parameter,
 * and then flushes the session.
 */
using BelveNo.Business.Common;
internal sealed class IntParameterSqlUpdater : ServiceBase
{
  public IntParameterSqlUpdater(ISessionContext context)
    : base(context)
  {
  }

  public void ExecuteIntParameterUpdate(int value)
  {
    GetSession().CreateSQLQuery(StringLookup.Get(-2013754270))
      .SetParameter<int>(StringLookup.Get(-2013747046), value)
      .ExecuteUpdate();
    GetSession().Flush();
  }
}
