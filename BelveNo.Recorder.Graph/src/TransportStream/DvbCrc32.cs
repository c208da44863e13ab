namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// The MPEG-2 CRC-32 of PSI sections (polynomial 0x04C11DB7, start 0xFFFFFFFF, not reflected).
    /// Over a section including its own CRC the result is 0.
    /// </summary>
    public static class DvbCrc32
    {
        private static readonly uint[] _table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint crc = i << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
                table[i] = crc;
            }
            return table;
        }

        public static uint ComputeHash(byte[] data, int offset, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc = (crc << 8) ^ _table[(crc >> 24) ^ data[i]];
            }
            return crc;
        }
    }
}
