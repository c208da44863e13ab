using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream
{
    public static class DvbUtility
    {
        /// <summary>
        /// Reads a length-prefixed DVB string at pos and moves pos past it. A first byte below 0x20
        /// selects the character table (EN 300 468 annex A); otherwise the default encoding
        /// applies. Control codes 0x80-0x9F are dropped, 0x8A becomes a line break.
        /// </summary>
        public static string ParseDescriptorString(byte[] data, Encoding defaultEncoding, ref int pos)
        {
            int length = data[pos++];
            int start = pos;
            pos += length;
            return ParseString(data, start, length, defaultEncoding);
        }

        public static string ParseString(byte[] data, int start, int length, Encoding defaultEncoding)
        {
            if (length <= 0)
            {
                return string.Empty;
            }
            Encoding encoding = defaultEncoding;
            byte table = data[start];
            if (table >= 0x01 && table <= 0x0B)
            {
                encoding = Encoding.GetEncoding(28594 + table);
                start++; length--;
            }
            else if (table == 0x10 && length >= 3)
            {
                encoding = Encoding.GetEncoding(28590 + data[start + 2]);
                start += 3; length -= 3;
            }
            else if (table == 0x11)
            {
                encoding = Encoding.BigEndianUnicode;
                start++; length--;
            }
            else if (table == 0x15)
            {
                encoding = Encoding.UTF8;
                start++; length--;
            }
            else if (table < 0x20)
            {
                start++; length--;
            }
            StringBuilder text = new StringBuilder(encoding.GetString(data, start, length));
            for (int i = text.Length - 1; i >= 0; i--)
            {
                int code = text[i] >= 0xE080 && text[i] <= 0xE09F ? text[i] - 0xE000 : text[i];
                if (code == 0x8A)
                {
                    text[i] = '\n';
                }
                else if (code >= 0x80 && code <= 0x9F)
                {
                    text.Remove(i, 1);
                }
            }
            return text.ToString();
        }
    }
}
