namespace BelveNo.DataContracts
{
    public enum SchedulePriority
    {
        Low = -1,
        Normal = 0,
        High = 1
    }
}
