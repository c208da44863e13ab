namespace BelveNo.Recorder.Graph.TransportStream
{
    public enum Pid
    {
        ProgramAssociation = 0x0000,
        ConditionalAccess = 0x0001,
        NetworkInformation = 0x0010,
        ServiceDescription = 0x0011,
        EventInformation = 0x0012
    }
}
