using System.Collections.Generic;
using BelveNo.BusinessEntities;

internal sealed class ActiveEventListenerQuery : ServiceBase
{
  public List<ActiveEventListener> GetActiveEventListeners()
  {
    // Loads every stored listener, with no filter.
    return GetSession().CreateCriteria<ActiveEventListener>().List<ActiveEventListener>() as List<ActiveEventListener>;
  }
}
