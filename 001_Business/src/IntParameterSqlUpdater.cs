internal sealed class IntParameterSqlUpdater : ServiceBase
{
  public void ExecuteIntParameterUpdate(int value)
  {
    GetSession().CreateSQLQuery(StringLookup.GetString(-2013754270))
      .SetParameter<int>(StringLookup.GetString(-2013747046), value)
      .ExecuteUpdate();
    // Flushes right away so the update is sent before the session continues.
    GetSession().Flush();
  }
}
