namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    /// <summary>
    /// One callback queued for the STA thread (the queue only stores and hands them out).
    /// </summary>
    internal class SendOrPostCallbackItem
    {
    }
}
