namespace BelveNo.DataContracts
{
    [System.Flags]
    public enum UpcomingRecordingsFilter
    {
        Recordings = 1,
        CancelledByUser = 2,
        CancelledBySystem = 4,
        All = Recordings | CancelledByUser | CancelledBySystem
    }
}
