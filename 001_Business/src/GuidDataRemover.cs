using System;

internal sealed class GuidDataRemover : ServiceBase
{
  public void DeleteDataByGuid(Guid id)
  {
    // Four statements run in this order with the same id; the order can matter if rows depend on
    // each other.
    GetSession().CreateSQLQuery(StringLookup.GetString(-2013753904))
      .SetGuid(StringLookup.GetString(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.GetString(-2013754085))
      .SetGuid(StringLookup.GetString(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.GetString(-2013754018))
      .SetGuid(StringLookup.GetString(-2013747046), id)
      .ExecuteUpdate();
    GetSession().CreateSQLQuery(StringLookup.GetString(-2013753724))
      .SetGuid(StringLookup.GetString(-2013747046), id)
      .ExecuteUpdate();
    GetSession().Flush();
  }
}
