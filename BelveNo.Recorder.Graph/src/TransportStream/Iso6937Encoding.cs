using System;
using System.Text;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// ISO/IEC 6937 (DVB's default text table), which .NET does not offer: ASCII below 0x80, a
    /// table above 0xA0, and the diacritics 0xC1-0xCF that precede the letter they mark.
    /// </summary>
    public class Iso6937Encoding : Encoding
    {
        private const string _upper =
            "\u00A0\u00A1\u00A2\u00A3\0\u00A5\0\u00A7\u00A4\u2018\u201C\u00AB\u2190\u2191\u2192\u2193" +
            "\u00B0\u00B1\u00B2\u00B3\u00D7\u00B5\u00B6\u00B7\u00F7\u2019\u201D\u00BB\u00BC\u00BD\u00BE\u00BF" +
            "\0\u0300\u0301\u0302\u0303\u0304\u0306\u0307\u0308\0\u030A\u0327\0\u030B\u0328\u030C" +
            "\u2015\u00B9\u00AE\u00A9\u2122\u266A\u00AC\u00A6\0\0\0\0\u215B\u215C\u215D\u215E" +
            "\u2126\u00C6\u0110\u00AA\u0126\0\u0132\u013F\u0141\u00D8\u0152\u00BA\u00DE\u0166\u014A\u0149" +
            "\u0138\u00E6\u0111\u00F0\u0127\u0131\u0133\u0140\u0142\u00F8\u0153\u00DF\u00FE\u0167\u014B\u00AD";

        private static char Map(byte b)
        {
            return b < 0x80 ? (char)b : b < 0xA0 ? '\0' : _upper[b - 0xA0];
        }

        private static string Decode(byte[] bytes, int index, int count)
        {
            StringBuilder text = new StringBuilder(count);
            for (int i = index; i < index + count; i++)
            {
                byte b = bytes[i];
                if (b >= 0xC1 && b <= 0xCF && i + 1 < index + count)
                {
                    // The diacritic comes before its letter; composed after it.
                    text.Append(Map(bytes[++i])).Append(Map(b));
                }
                else if (Map(b) != '\0')
                {
                    text.Append(Map(b));
                }
            }
            return text.ToString().Normalize(NormalizationForm.FormC);
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; i++)
            {
                char c = chars[charIndex + i];
                int upper = c < 0x80 ? -1 : _upper.IndexOf(c);
                bytes[byteIndex + i] = c < 0x80 ? (byte)c : upper >= 0 ? (byte)(0xA0 + upper) : (byte)'?';
            }
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return Decode(bytes, index, count).Length;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            string text = Decode(bytes, byteIndex, byteCount);
            text.CopyTo(0, chars, charIndex, text.Length);
            return text.Length;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }
    }
}
