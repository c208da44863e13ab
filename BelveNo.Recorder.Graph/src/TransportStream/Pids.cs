namespace BelveNo.Recorder.Graph.TransportStream
{
    public static class Pids
    {
        public const int PAT = 0x0000;
        public const int SDT = 0x0011;
        public const int VCT = 0x1FFB;
    }
}
