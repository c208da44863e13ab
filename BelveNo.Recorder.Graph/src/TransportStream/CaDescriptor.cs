namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// A CA descriptor (tag 0x09) with its raw bytes; two are equal when system, PID and bytes are.
    /// </summary>
    public class CaDescriptor
    {
        public CaDescriptor(int caSystemId, int caPid, byte[] rawData)
        {
            CaSystemId = caSystemId;
            CaPid = caPid;
            RawData = rawData;
        }

        public int CaSystemId { get; private set; }
        public int CaPid { get; private set; }
        public byte[] RawData { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as CaDescriptor;
            return other != null && other.CaSystemId == CaSystemId && other.CaPid == CaPid && GraphUtil.ByteArrayCompare(other.RawData, RawData);
        }

        public override int GetHashCode()
        {
            return CaSystemId ^ CaPid;
        }
    }
}
