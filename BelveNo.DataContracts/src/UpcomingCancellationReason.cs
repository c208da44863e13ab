namespace BelveNo.DataContracts
{
    public enum UpcomingCancellationReason
    {
        None,
        Manual,
        AlreadyQueued,
        PreviouslyRecorded
    }
}
