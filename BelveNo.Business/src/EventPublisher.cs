/*
 * Keeps one shared registry of event listener clients and a queue of pending event handlers, and
 * links them: DispatchEvent builds a handler for the event kind and queues it, and a later
 * ProcessQueue call drains the queue and passes each handler to every client listening to that
 * handler's group. Clients are keyed either by a service base URL or by a key built from a
 * generated listener id; id-keyed clients collect their events by polling GetServiceEvents. Two
 * ReaderWriterLockSlim instances guard the client map and the queue separately, and neither lock
 * is held while clients are notified. Each registration and removal is mirrored to ListenerStore,
 * and the constructor reloads the stored listeners, so subscriptions outlive a restart.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed partial class EventPublisher
{
  #region Private members

  /// <summary>
  /// Raised inside the queue write lock each time a handler is queued, so subscribers run while
  /// that lock is held; with the default no-recursion policy, a subscriber that calls DispatchEvent
  /// or ProcessQueue on the same thread throws LockRecursionException.
  /// </summary>
  private static event ChangeCallback QueueChanged;

  /// <summary>
  /// Guards _eventListenerClients only; the queue has its own lock, so enqueuing never waits on
  /// client registration.
  /// </summary>
  private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
  private Dictionary<string, ListenerEntry> _eventListenerClients = new Dictionary<string, ListenerEntry>();
  /// <summary>
  /// Filled once by the constructor and only read after that, which is why QueueEvent reads it
  /// without a lock.
  /// </summary>
  private Dictionary<EventKind, HandlerFactory> _clientHandlers = new Dictionary<EventKind, HandlerFactory>();
  private ReaderWriterLockSlim _queueLock = new ReaderWriterLockSlim();
  private List<IEventHandler> _queuedHandlers = new List<IEventHandler>();
  /// <summary>
  /// Holds the kinds whose handlers suppress duplicates; while a kind is listed, further events of
  /// that kind are dropped until DeliverQueuedEvents clears the list.
  /// </summary>
  private List<EventKind> _queuedEventKinds = new List<EventKind>();

  #endregion

  #region Constructor

  /// <summary>
  /// Runs only through InstanceHolder, so the handler map and the reloaded clients are set up once
  /// per process.
  /// </summary>
  public EventPublisher()
  {
    RegisterClientHandlers();
    ReloadActiveEventListenerClients();
  }

  #endregion

  #region Public interface

  public static void AddChangeCallback(ChangeCallback callback)
  {
    QueueChanged += callback;
  }

  public static void RemoveChangeCallback(ChangeCallback callback)
  {
    QueueChanged -= callback;
  }

  /// <summary>
  /// Reading this triggers the InstanceHolder static constructor on first use, which builds the
  /// publisher and reloads stored listeners.
  /// </summary>
  private static EventPublisher Instance
  {
    get { return InstanceHolder.Instance; }
  }

  public static void SubscribeByUrl(EventGroup eventGroup, string serviceBaseUrl, int retryCount)
  {
    Instance.RegisterClient(eventGroup, serviceBaseUrl, null, retryCount);
  }

  public static void UnsubscribeUrl(string serviceBaseUrl)
  {
    Instance.UnregisterClient(serviceBaseUrl, null);
  }

  /// <summary>
  /// The caller must keep the returned id, because it is the only way to poll GetServiceEvents or
  /// unsubscribe later.
  /// </summary>
  public static Guid Subscribe(EventGroup eventGroup)
  {
    Guid listenerId = Guid.NewGuid();
    // A retry count of 1 is passed because RegisterClient rejects any other value.
    Instance.RegisterClient(eventGroup, null, listenerId, 1);
    return listenerId;
  }

  public static void UnsubscribeId(Guid listenerId)
  {
    Instance.UnregisterClient(null, listenerId);
  }

  /// <summary>
  /// Returns null when no client is registered under this id.
  /// </summary>
  public static List<ServiceEvent> GetServiceEvents(Guid listenerId)
  {
    return Instance.GetClientEvents(listenerId);
  }

  public static void DispatchEvent(EventKind eventKind, object[] eventArgs)
  {
    Instance.QueueEvent(eventKind, eventArgs);
  }

  public static void ProcessQueue()
  {
    Instance.DeliverQueuedEvents();
  }

  public static void FlushQueue()
  {
    Instance.Flush();
  }

  #endregion

  #region Private methods

  private void DisposeAllClients()
  {
    _lock.EnterWriteLock();
    try
    {
      foreach (ListenerEntry client in _eventListenerClients.Values)
      {
        client.Dispose();
      }
      _eventListenerClients.Clear();
    }
    finally
    {
      _lock.ExitWriteLock();
    }
  }

  /// <summary>
  /// Registers a client for an event group.
  /// </summary>
  /// <param name="eventGroup">The group the client listens to.</param>
  /// <param name="serviceBaseUrl">The url of the client, or null when the client is identified by id.</param>
  /// <param name="listenerId">The id of the client.</param>
  /// <param name="retryCount">The retry count, only 1 is supported.</param>
  private void RegisterClient(EventGroup eventGroup, string serviceBaseUrl, Guid? listenerId, int retryCount)
  {
    // Rejected before the lock is taken, so the map and the store stay unchanged; for example,
    // SubscribeByUrl(group, url, 3) throws.
    if (retryCount != 1)
    {
      throw new BelveNoException(@"{0}: Unsupported retry count: {1}", serviceBaseUrl, retryCount);
    }
    _lock.EnterWriteLock();
    try
    {
      string key = GetClientKey(serviceBaseUrl, listenerId);
      // Re-registering an existing key replaces the groups on the existing entry instead of
      // creating a new one.
      if (_eventListenerClients.ContainsKey(key))
      {
        _eventListenerClients[key].SetEventGroups(eventGroup);
      }
      else
      {
        _eventListenerClients.Add(key, new ListenerEntry(key, eventGroup));
      }
      ListenerStore.Register(key, eventGroup);
    }
    finally
    {
      _lock.ExitWriteLock();
    }
  }

  /// <summary>
  /// Unregisters the client.
  /// </summary>
  /// <param name="serviceBaseUrl">The service base URL.</param>
  /// <param name="listenerId">The id of the client.</param>
  private void UnregisterClient(string serviceBaseUrl, Guid? listenerId)
  {
    _lock.EnterWriteLock();
    try
    {
      string key = GetClientKey(serviceBaseUrl, listenerId);
      if (_eventListenerClients.ContainsKey(key))
      {
        _eventListenerClients[key].Dispose();
        _eventListenerClients.Remove(key);
      }
      // The store is told to unregister the key even when it is not in memory, so a stale
      // persisted entry is removed as well.
      ListenerStore.Unregister(key);
    }
    finally
    {
      _lock.ExitWriteLock();
    }
  }

  private List<ServiceEvent> GetClientEvents(Guid listenerId)
  {
    _lock.EnterReadLock();
    try
    {
      // The key is built from the id alone, so clients registered by URL cannot be polled here.
      string key = GetClientKey(null, listenerId);
      if (_eventListenerClients.ContainsKey(key))
      {
        return _eventListenerClients[key].GetQueuedEvents();
      }
    }
    finally
    {
      _lock.ExitReadLock();
    }
    return null;
  }

  private void ReloadActiveEventListenerClients()
  {
    // Reloaded entries are keyed by their ServiceBaseUrl; the store is read before the write lock
    // is taken.
    List<ActiveEventListener> activeListeners = ListenerStore.GetActiveListeners();
    if (activeListeners.Count > 0)
    {
      _lock.EnterWriteLock();
      try
      {
        foreach (ActiveEventListener activeListener in activeListeners)
        {
          _eventListenerClients.Add(activeListener.ServiceBaseUrl, new ListenerEntry(activeListener.ServiceBaseUrl, activeListener.EventGroups));
        }
      }
      finally
      {
        _lock.ExitWriteLock();
      }
    }
  }

  /// <summary>
  /// The URL is used when present; otherwise the key is a prefix plus the formatted id, so one of
  /// the two must be non-null, or listenerId.Value throws InvalidOperationException.
  /// </summary>
  private static string GetClientKey(string serviceBaseUrl, Guid? listenerId)
  {
    string clientKey = serviceBaseUrl;
    if (serviceBaseUrl == null)
    {
      clientKey = StringLookup.Get(-2013742630) + listenerId.Value.ToString(StringLookup.Get(-2013742834));
    }
    return clientKey;
  }

  private void QueueEvent(EventKind eventKind, object[] eventArgs)
  {
    // Event kinds with no factory are ignored without error.
    if (_clientHandlers.ContainsKey(eventKind))
    {
      IEventHandler handler = _clientHandlers[eventKind]();
      // Only one thread at a time can hold the upgradeable lock, so the duplicate check and the
      // add below cannot interleave with another enqueuer.
      _queueLock.EnterUpgradeableReadLock();
      try
      {
        // Example: if a suppressing Standby handler is already queued, a second Standby before the
        // next delivery is dropped along with its arguments.
        if (!_queuedEventKinds.Contains(eventKind))
        {
          handler.SetArguments(eventArgs);
          _queueLock.EnterWriteLock();
          try
          {
            _queuedHandlers.Add(handler);
            // Handlers that do not suppress duplicates are queued again on every call.
            if (handler.SuppressesDuplicates())
            {
              _queuedEventKinds.Add(eventKind);
            }
            if (QueueChanged != null)
            {
              QueueChanged();
            }
          }
          finally
          {
            _queueLock.ExitWriteLock();
          }
        }
      }
      finally
      {
        _queueLock.ExitUpgradeableReadLock();
      }
    }
  }

  private void DeliverQueuedEvents()
  {
    List<IEventHandler> handlers;
    // The queue is copied and cleared in one write lock, so events dispatched during delivery wait
    // for the next ProcessQueue call.
    _queueLock.EnterWriteLock();
    try
    {
      handlers = new List<IEventHandler>(_queuedHandlers);
      _queuedHandlers.Clear();
      _queuedEventKinds.Clear();
    }
    finally
    {
      _queueLock.ExitWriteLock();
    }

    if (handlers.Count > 0)
    {
      List<ListenerEntry> clients;
      _lock.EnterReadLock();
      try
      {
        // The client list is copied so that notifying runs without holding _lock; clients
        // registered during this pass are not seen until the next one.
        clients = new List<ListenerEntry>(_eventListenerClients.Values);
      }
      finally
      {
        _lock.ExitReadLock();
      }

      List<ListenerEntry> deadClients = new List<ListenerEntry>();
      foreach (IEventHandler handler in handlers)
      {
        foreach (ListenerEntry client in clients)
        {
          // A client whose last request was 16 minutes ago is marked dead at 15; a client with no
          // recorded request time never expires this way.
          if (client.GetLastRequestTime().HasValue
            && client.GetLastRequestTime().Value.AddMinutes(15) < DateTime.Now)
          {
            // The client went missing for too long.
            deadClients.Add(client);
            continue;
          }
          if (client.IsListeningTo(handler.GetEventGroup()))
          {
            try
            {
              handler.NotifyUpcomingSuggestionsChanged(client);
              // A successful delivery resets the counter, so only 10 consecutive failures remove a
              // client.
              client.SetRetryCount(0);
            }
            catch
            {
              // Any exception counts as a failure; on the tenth in a row the client's groups are
              // reset to the default value and it is queued for removal.
              client.SetRetryCount(client.GetRetryCount() + 1);
              if (client.GetRetryCount() >= 10)
              {
                client.SetEventGroups(default(EventGroup));
                deadClients.Add(client);
              }
            }
          }
        }
      }

      // Removal waits until all handlers have been processed; ContainsKey guards against the same
      // client being listed more than once or already being gone.
      if (deadClients.Count > 0)
      {
        _lock.EnterWriteLock();
        try
        {
          foreach (ListenerEntry client in deadClients)
          {
            if (_eventListenerClients.ContainsKey(client.GetKey()))
            {
              _eventListenerClients[client.GetKey()].Dispose();
              _eventListenerClients.Remove(client.GetKey());
            }
            ListenerStore.Unregister(client.GetKey());
          }
        }
        finally
        {
          _lock.ExitWriteLock();
        }
      }
    }
  }

  /// <summary>
  /// Each kind is mapped exactly once; Dictionary.Add throws if a kind is repeated.
  /// </summary>
  private void RegisterClientHandlers()
  {
    _clientHandlers.Add(EventKind.Startup, CreateStartupHandler);
    _clientHandlers.Add(EventKind.Standby, CreateStandbyHandler);
    _clientHandlers.Add(EventKind.Simple, CreateSimpleHandler);
    _clientHandlers.Add(EventKind.Schedule, CreateScheduleHandler);
    _clientHandlers.Add(EventKind.Recording, CreateRecordingHandler);
    _clientHandlers.Add(EventKind.Guide, CreateGuideHandler);
    _clientHandlers.Add(EventKind.Live, CreateLiveHandler);
    _clientHandlers.Add(EventKind.Alert, CreateAlertHandler);
    _clientHandlers.Add(EventKind.Upcoming, CreateUpcomingHandler);
    _clientHandlers.Add(EventKind.Suggestion, CreateSuggestionHandler);
    _clientHandlers.Add(EventKind.Timer, CreateTimerHandler);
    _clientHandlers.Add(EventKind.Notify, CreateNotifyHandler);
    _clientHandlers.Add(EventKind.Retry, CreateRetryHandler);
    _clientHandlers.Add(EventKind.UpcomingSuggestions, CreateUpcomingSuggestionsNotifier);
    _clientHandlers.Add(EventKind.Default, CreateDefaultHandler);
  }

  private static IEventHandler CreateStartupHandler()
  {
    return new StartupHandler();
  }

  private static IEventHandler CreateStandbyHandler()
  {
    return new StandbyHandler();
  }

  private static IEventHandler CreateSimpleHandler()
  {
    return new SimpleHandler();
  }

  private static IEventHandler CreateScheduleHandler()
  {
    return new ScheduleHandler();
  }

  private static IEventHandler CreateRecordingHandler()
  {
    return new RecordingHandler();
  }

  private static IEventHandler CreateGuideHandler()
  {
    return new GuideHandler();
  }

  private static IEventHandler CreateLiveHandler()
  {
    return new LiveHandler();
  }

  private static IEventHandler CreateAlertHandler()
  {
    return new AlertHandler();
  }

  private static IEventHandler CreateUpcomingHandler()
  {
    return new UpcomingHandler();
  }

  private static IEventHandler CreateSuggestionHandler()
  {
    return new SuggestionHandler();
  }

  private static IEventHandler CreateTimerHandler()
  {
    return new TimerHandler();
  }

  private static IEventHandler CreateNotifyHandler()
  {
    return new NotifyHandler();
  }

  private static IEventHandler CreateRetryHandler()
  {
    return new RetryHandler();
  }

  private static IEventHandler CreateUpcomingSuggestionsNotifier()
  {
    return new UpcomingSuggestionsNotifier();
  }

  private static IEventHandler CreateDefaultHandler()
  {
    return new DefaultHandler();
  }

  #endregion

  #region Nested types

  /// <summary>
  /// The CLR runs the static constructor once, on first access, in a thread-safe way, which makes
  /// this the lazy singleton.
  /// </summary>
  private sealed class InstanceHolder
  {
    internal static readonly EventPublisher Instance;

    static InstanceHolder()
    {
      Instance = new EventPublisher();
    }
  }

  /// <summary>
  /// Called once per queued event, so each queued entry has its own handler and arguments.
  /// </summary>
  private delegate IEventHandler HandlerFactory();

  /// <summary>
  /// Carries no arguments, so subscribers learn only that the queue changed, not which event was
  /// added.
  /// </summary>
  public delegate void ChangeCallback();

  #endregion
}
