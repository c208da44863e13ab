namespace BelveNo.Recorder.Graph.TransportStream
{
    public enum TableId : byte
    {
        ProgramAssociation = 0x00,
        ProgramMap = 0x02,
        NetworkInformationActual = 0x40,
        NetworkInformationOther = 0x41,
        ServiceDescriptionActual = 0x42,
        ServiceDescriptionOther = 0x46,
        BouquetAssociation = 0x4A
    }
}
