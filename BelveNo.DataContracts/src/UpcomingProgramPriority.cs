namespace BelveNo.DataContracts
{
    public enum UpcomingProgramPriority
    {
        Low = -1,
        Normal = 0,
        High = 1
    }
}
