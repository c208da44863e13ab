namespace BelveNo.DataContracts
{
    public enum ProcessingRunMode
    {
        Post,
        Schedule,
        AtGivenTime,
        OnRecordingStop
    }
}
