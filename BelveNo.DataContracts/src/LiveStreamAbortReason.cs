namespace BelveNo.DataContracts
{
    public enum LiveStreamAbortReason
    {
        Unknown,
        Tuning
    }
}
