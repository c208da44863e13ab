/*
 * Buffers service notifications as named ServiceEvent records that a polling client collects
 * later. Each listener method makes one AddEvent call, and DrainEvents hands back the whole buffer
 * while swapping in an empty one; both run under the same lock.
 */
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts.Events;

internal sealed class ServiceEventListener : IGuideEventsListener, IRecordingEventsListener, IScheduleEventsListener, ISystemEventsListener, IDisposable
{
  private object _syncLock = new object();
  private List<ServiceEvent> _events = new List<ServiceEvent>();

  /// <summary>
  /// Returns the buffered list itself, not a copy; because the list is replaced under the lock,
  /// later AddEvent calls never touch the returned list. Returns an empty list when nothing has
  /// arrived.
  /// </summary>
  public List<ServiceEvent> DrainEvents()
  {
    lock (_syncLock)
    {
      List<ServiceEvent> events = _events;
      _events = new List<ServiceEvent>();
      return events;
    }
  }

  private void AddEvent(string eventName, bool replaceExisting, object[] arguments)
  {
    lock (_syncLock)
    {
      // State-style notifications pass true, so only the newest event of each name survives; for
      // example, three NewGuideData calls before a drain leave one event stamped with the last
      // call's time. Per-item notifications pass false and keep every occurrence.
      if (replaceExisting)
      {
        _events.RemoveAll(e => e.Name == eventName);
      }
      ServiceEvent serviceEvent = new ServiceEvent();
      // Stamped with local time when the event is added, not when it is drained.
      serviceEvent.Time = DateTime.Now;
      serviceEvent.Name = eventName;
      serviceEvent.Arguments = arguments;
      _events.Add(serviceEvent);
    }
  }

  public void EnteringStandby()
  {
    AddEvent(StringLookup.Get(-2013742794), true, new object[0]);
  }

  public void SystemResumed()
  {
    AddEvent(StringLookup.Get(-2013742804), true, new object[0]);
  }

  public void ConfigurationChanged(string moduleName, string key)
  {
    AddEvent(StringLookup.Get(-2013742784), false, new object[] { moduleName, key });
  }

  public void NewGuideData()
  {
    AddEvent(StringLookup.Get(-2013742723), true, new object[0]);
  }

  public void UpcomingAlertsChanged()
  {
    AddEvent(StringLookup.Get(-2013742738), true, new object[0]);
  }

  public void UpcomingSuggestionsChanged()
  {
    AddEvent(StringLookup.Get(-2013742454), true, new object[0]);
  }

  public void ScheduleChanged(Guid scheduleId)
  {
    AddEvent(StringLookup.Get(-2013742419), false, new object[] { scheduleId });
  }

  public void UpcomingRecordingsChanged()
  {
    AddEvent(StringLookup.Get(-2013742397), true, new object[0]);
  }

  public void ActiveRecordingsChanged()
  {
    AddEvent(StringLookup.Get(-2013742365), true, new object[0]);
  }

  public void RecordingStarted(Recording recording)
  {
    AddEvent(StringLookup.Get(-2013742591), false, new object[] { recording });
  }

  public void RecordingEnded(Recording recording)
  {
    AddEvent(StringLookup.Get(-2013742538), false, new object[] { recording });
  }

  public void LiveStreamStarted(LiveStream liveStream)
  {
    AddEvent(StringLookup.Get(-2013742547), false, new object[] { liveStream });
  }

  public void LiveStreamTuned(LiveStream liveStream)
  {
    AddEvent(StringLookup.Get(-2013742523), false, new object[] { liveStream });
  }

  public void LiveStreamEnded(LiveStream liveStream)
  {
    AddEvent(StringLookup.Get(-2013742469), false, new object[] { liveStream });
  }

  /// <summary>
  /// The three values are stored in parameter order, which readers of Arguments rely on to tell
  /// them apart.
  /// </summary>
  public void LiveStreamAborted(LiveStream abortedStream, LiveStreamAbortReason reason, UpcomingProgram program)
  {
    AddEvent(StringLookup.Get(-2013742191), false, new object[] { abortedStream, reason, program });
  }

  /// <summary>
  /// Nothing is released; any buffered events stay in the list.
  /// </summary>
  public void Dispose()
  {
  }
}
