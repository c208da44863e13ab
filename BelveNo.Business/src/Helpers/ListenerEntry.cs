using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts.Events;

/// <summary>
/// One client that listens to events: a service at a URL, called for each event, or a client that
/// polls for its queued events under its listener id.
/// </summary>
internal sealed class ListenerEntry : IDisposable
{
  private readonly string _key;
  private EventGroup _eventGroups;
  private int _retryCount;
  private DateTime? _lastRequestTime;
  private readonly ServiceEventListener _queue;
  private ChannelFactory<IScheduleEventsListener> _factory;
  private readonly List<ServiceEvent> _events = new List<ServiceEvent>();

  public ListenerEntry(string key, EventGroup eventGroups)
  {
    _key = key;
    _eventGroups = eventGroups;
    if (!Uri.IsWellFormedUriString(key, UriKind.Absolute))
    {
      _queue = new ServiceEventListener();
      _lastRequestTime = DateTime.Now;
    }
  }

  public string GetKey()
  {
    return _key;
  }

  public bool IsListeningTo(EventGroup eventGroup)
  {
    return _eventGroups == eventGroup;
  }

  public void SetEventGroups(EventGroup eventGroups)
  {
    _eventGroups = eventGroups;
  }

  public int GetRetryCount()
  {
    return _retryCount;
  }

  public void SetRetryCount(int retryCount)
  {
    _retryCount = retryCount;
  }

  /// <summary>
  /// When a polling client last asked for its events; null for a service at a URL.
  /// </summary>
  public DateTime? GetLastRequestTime()
  {
    return _lastRequestTime;
  }

  public IScheduleEventsListener GetEventListener()
  {
    if (_queue != null)
    {
      return _queue;
    }
    if (_factory == null)
    {
      _factory = new ChannelFactory<IScheduleEventsListener>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(_key));
    }
    return _factory.CreateChannel();
  }

  public void QueueEvent(ServiceEvent serviceEvent)
  {
    if (_queue != null)
    {
      lock (_events)
      {
        _events.Add(serviceEvent);
      }
    }
  }

  public List<ServiceEvent> GetQueuedEvents()
  {
    _lastRequestTime = DateTime.Now;
    var events = new List<ServiceEvent>();
    if (_queue != null)
    {
      events.AddRange(_queue.DrainEvents());
      lock (_events)
      {
        events.AddRange(_events);
        _events.Clear();
      }
    }
    return events;
  }

  public void Dispose()
  {
    if (_factory != null)
    {
      _factory.Abort();
    }
    if (_queue != null)
    {
      _queue.Dispose();
    }
  }
}
