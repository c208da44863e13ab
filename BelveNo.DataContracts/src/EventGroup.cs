namespace BelveNo.DataContracts
{
    public enum EventGroup
    {
        ScheduleEvents
    }
}
