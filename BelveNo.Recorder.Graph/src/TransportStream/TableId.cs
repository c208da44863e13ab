namespace BelveNo.Recorder.Graph.TransportStream
{
    public enum TableId : byte
    {
        ProgramMap = 0x02
    }
}
