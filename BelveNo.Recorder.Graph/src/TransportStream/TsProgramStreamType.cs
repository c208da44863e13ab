namespace BelveNo.Recorder.Graph.TransportStream
{
    public enum TsProgramStreamType : byte
    {
        VideoMP1 = 0x01,
        VideoMP2 = 0x02,
        AudioMP1 = 0x03,
        AudioMP2 = 0x04,
        ItuH222PesPrivateData = 0x06,
        AudioAac = 0x0F,
        VideoMP4 = 0x10,
        AudioLatmAac = 0x11,
        VideoH264 = 0x1B
    }
}
