namespace BelveNo.DataContracts
{
    public enum ScheduleType
    {
        Recording = 0,
        Suggestion = 1,
        Alert = 2
    }
}
