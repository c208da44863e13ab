namespace BelveNo.Recorder.Graph.TransportStream
{
    public enum Pid
    {
        ProgramAssociation = 0x0000
    }
}
