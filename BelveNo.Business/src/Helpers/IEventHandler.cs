using BelveNo.DataContracts;

/// <summary>
/// Delivers one queued event to the listeners of its event group.
/// </summary>
internal abstract class IEventHandler
{
  private object[] _arguments;

  public virtual EventGroup GetEventGroup()
  {
    return EventGroup.ScheduleEvents;
  }

  public virtual void SetArguments(object[] arguments)
  {
    _arguments = arguments;
  }

  /// <summary>
  /// True when a second event of this kind, while the first is queued, adds nothing.
  /// </summary>
  public virtual bool SuppressesDuplicates()
  {
    return _arguments == null || _arguments.Length == 0;
  }

  public virtual void NotifyUpcomingSuggestionsChanged(ListenerEntry client)
  {
    client.QueueEvent(new ServiceEvent() { Name = GetType().Name, Time = System.DateTime.Now, Arguments = _arguments });
  }
}
