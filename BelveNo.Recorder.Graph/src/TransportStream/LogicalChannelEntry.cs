namespace BelveNo.Recorder.Graph.TransportStream
{
    public class LogicalChannelEntry
    {
        public int NetworkId { get; set; }
        public int ServiceId { get; set; }
        public int Number { get; set; }
    }
}
