namespace BelveNo.Recorder.Graph
{
    public enum BdaGraphState
    {
        Idle,
        Running,
        Tuned
    }
}
