/*
 * Reads all stored active event listeners through the session that the base class supplies, and
 * returns them as a list.
 */
using BelveNo.Business.Common;
using System.Collections.Generic;
using BelveNo.BusinessEntities;

internal sealed class ActiveEventListenerQuery : ServiceBase
{
  /// <summary>
  /// The context is only handed to the base class, which supplies the session.
  /// </summary>
  public ActiveEventListenerQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<ActiveEventListener> GetActiveEventListeners()
  {
    // Loads every stored listener, with no filter.
    return GetSession().CreateCriteria<ActiveEventListener>().List<ActiveEventListener>() as List<ActiveEventListener>;
  }
}
