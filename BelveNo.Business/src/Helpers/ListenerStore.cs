using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

/// <summary>
/// Keeps the listeners at a URL in the database, so that they are called again after a restart.
/// </summary>
internal static class ListenerStore
{
  public static List<ActiveEventListener> GetActiveListeners()
  {
    using (var session = new UpdateSession(false))
    {
      return new ActiveEventListenerQuery(session).GetActiveEventListeners();
    }
  }

  public static void Register(string key, EventGroup eventGroup)
  {
    if (Uri.IsWellFormedUriString(key, UriKind.Absolute))
    {
      using (var session = new UpdateSession(true))
      {
        ActiveEventListener listener = new ActiveEventListenerRepository(session).GetEventListener(key)
          ?? new ActiveEventListener() { ServiceBaseUrl = key };
        listener.EventGroups = eventGroup;
        session.Session.SaveOrUpdate(listener);
        session.Commit();
      }
    }
  }

  public static void Unregister(string key)
  {
    using (var session = new UpdateSession(true))
    {
      ActiveEventListener listener = new ActiveEventListenerRepository(session).GetEventListener(key);
      if (listener != null)
      {
        session.Session.Delete(listener);
      }
      session.Commit();
    }
  }
}
