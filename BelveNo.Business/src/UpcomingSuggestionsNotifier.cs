/*
 * Belongs to the schedule event group and forwards an upcoming-suggestions change to the
 * listener's event listener.
 */
using BelveNo.DataContracts;

internal sealed class UpcomingSuggestionsNotifier : IEventHandler
{
    public override EventGroup GetEventGroup()
    {
        return EventGroup.ScheduleEvents;
    }

    public override void NotifyUpcomingSuggestionsChanged(ListenerEntry listener)
    {
        listener.GetEventListener().UpcomingSuggestionsChanged();
    }
}
