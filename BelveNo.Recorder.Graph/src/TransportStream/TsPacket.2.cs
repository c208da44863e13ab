/*
 * Reads and writes header fields of 188-byte transport stream packets, with one set of methods on
 * raw pointers and a matching set on byte arrays. Byte 0 is the 0x47 sync byte, byte 1 holds the
 * error, start and priority flags plus the top five PID bits, byte 2 the rest of the PID, and byte
 * 3 scrambling control, adaptation and payload flags and the continuity counter. Some array
 * methods pin the array and call the pointer version; the others index the array directly.
 */
namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Models a Transport Stream Packet.
    /// </summary>
    public static class TsPacket
    {
        public const int Length = 188;
        public const byte SyncByte = 0x47;

        /// <summary>
        /// Writes the sync byte and three zero header bytes, so PID 0, no flags and counter 0, then
        /// fills the 184 remaining bytes with 0xFF; the caller must supply 188 writable bytes.
        /// </summary>
        public static unsafe void Reset(byte* data)
        {
            *(data++) = 0x47;
            *(data++) = 0;
            *(data++) = 0;
            *(data++) = 0;
            // Starts at 4 because the four header bytes were written above.
            for (int i = 4; i < TsPacket.Length; i++)
            {
                *(data++) = 0xff;
            }
        }

        /// <summary>
        /// Checks only the sync byte, not any other field.
        /// </summary>
        public static unsafe bool IsValid(byte* data)
        {
            return *data == 0x47;
        }

        public static unsafe bool IsScrambled(byte* data)
        {
            // Here scrambling control values 2 and 3 count as scrambled, while 0 and 1 do not.
            int tsc = TsPacket.GetTransportScramblingControl(data);
            return (tsc != 0 && tsc != 1);
        }

        public static unsafe bool GetTransportError(byte* data)
        {
            return ((*(data + 1) & (1 << 7)) != 0);
        }

        public static unsafe bool GetPayloadUnitStart(byte* data)
        {
            return ((*(data + 1) & (1 << 6)) != 0);
        }

        /// <summary>
        /// Setting ORs in bit 6 of byte 1 and clearing ANDs with 0xBF, so the other bits stay as
        /// they were.
        /// </summary>
        public static unsafe void SetPayloadUnitStart(byte* data, bool payloadUnitStart)
        {
            if (payloadUnitStart)
            {
                *(data + 1) |= (1 << 6);
            }
            else
            {
                *(data + 1) &= 0xBF;
            }
        }

        public static unsafe bool GetTransportPriority(byte* data)
        {
            return ((*(data + 1) & (1 << 5)) != 0);
        }

        /// <summary>
        /// Keeps the three flag bits of byte 1 and writes the high PID bits below them; pid must
        /// fit 13 bits because its high part is not masked. 0x1FFF gives 0x1F in the low bits of
        /// byte 1 and 0xFF in byte 2.
        /// </summary>
        public static unsafe void SetPid(byte* data, int pid)
        {
            data += 1;
            *data = (byte)((*data & 0xE0) | (pid >> 8));
            *(data + 1) = (byte)(pid & 0xFF);
        }

        public static unsafe int GetPid(byte* data)
        {
            data += 1;
            // Reads the low five bits of byte 1 then byte 2, so 0x41 and 0x00 give 0x100.
            return (((*(data++)) & 0x1F) << 8) + (*data);
        }

        public static unsafe int GetTransportScramblingControl(byte* data)
        {
            // The top two bits of byte 3, so 0xC5 gives 3.
            return ((*(data + 3)) >> 6);
        }

        public static unsafe void SetTransportScramblingControl(byte* data, int transportScramblingControl)
        {
            // The value must be 0 to 3; higher bits shift out of the byte and are lost on the
            // cast.
            data += 3;
            *data = (byte)((*data & 0x3F) | (transportScramblingControl << 6));
        }

        public static unsafe bool GetHasAdaptationFields(byte* data)
        {
            return ((*(data + 3) & (1 << 5)) != 0);
        }

        /// <summary>
        /// Bit 5 of byte 3 is the adaptation field flag; the other bits are kept.
        /// </summary>
        public static unsafe void SetHasAdaptationFields(byte* data, bool value)
        {
            data += 3;
            if (value)
            {
                *data |= (1 << 5);
            }
            else
            {
                *data &= 0xDF;
            }
        }

        public static unsafe bool GetHasPayload(byte* data)
        {
            return ((*(data + 3) & (1 << 4)) != 0);
        }

        /// <summary>
        /// Bit 4 of byte 3 is the payload flag; the other bits are kept.
        /// </summary>
        public static unsafe void SetHasPayload(byte* data, bool value)
        {
            data += 3;
            if (value)
            {
                *data |= (1 << 4);
            }
            else
            {
                *data &= 0xEF;
            }
        }

        public static unsafe int GetContinuityCounter(byte* data)
        {
            data += 3;
            return (*data & 0xF);
        }

        /// <summary>
        /// The value is masked to four bits, so 16 wraps to 0 and callers can just increment.
        /// </summary>
        public static unsafe void SetContinuityCounter(byte* data, int value)
        {
            data += 3;
            *data = (byte)((*data & 0xF0) | (value & 0xF));
        }

        //
        // Helper methods with byte-array.
        //

        /// <summary>
        /// Creates a new transport-stream-packet.
        /// </summary>
        public static byte[] NewTsPacket()
        {
            byte[] tsData = new byte[TsPacket.Length];
            TsPacket.Reset(tsData);
            return tsData;
        }

        public static unsafe void Reset(byte[] tsData)
        {
            // Pinning through tsData[0] throws on an empty array, and the array must hold 188
            // bytes because the pointer version writes that many.
            fixed (byte* pinnedData = &tsData[0])
            {
                TsPacket.Reset(pinnedData);
            }
        }

        public static bool IsValid(byte[] tsData)
        {
            return tsData[0] == 0x47;
        }

        public static bool IsScrambled(byte[] tsData)
        {
            // Here any nonzero value, including 1, counts as scrambled.
            int tsc = TsPacket.GetTransportScramblingControl(tsData);
            return (tsc != 0);
        }

        public static bool GetTransportError(byte[] tsData)
        {
            return ((tsData[1] & (1 << 7)) != 0);
        }

        public static bool GetPayloadUnitStart(byte[] tsData)
        {
            return ((tsData[1] & (1 << 6)) != 0);
        }

        public static unsafe void SetPayloadUnitStart(byte[] tsData, bool payloadUnitStart)
        {
            fixed (byte* pinnedData = &tsData[0])
            {
                TsPacket.SetPayloadUnitStart(pinnedData, payloadUnitStart);
            }
        }

        public static bool GetTransportPriority(byte[] tsData)
        {
            return ((tsData[1] & (1 << 5)) != 0);
        }

        public static void SetPid(byte[] tsData, int pid)
        {
            // Same layout as the pointer version: the three flag bits of byte 1 are kept and pid
            // must fit 13 bits.
            tsData[1] = (byte)((tsData[1] & 0xE0) | (pid >> 8));
            tsData[2] = (byte)(pid & 0xFF);
        }

        public static int GetPid(byte[] tsData)
        {
            return (((tsData[1] & 0x1F) << 8) + tsData[2]);
        }

        public static int GetTransportScramblingControl(byte[] tsData)
        {
            return (tsData[3] >> 6);
        }

        public static void SetTransportScramblingControl(byte[] tsData, int transportScramblingControl)
        {
            tsData[3] = (byte)((tsData[3] & 0x3F) | (transportScramblingControl << 6));
        }

        public static unsafe void SetHasAdaptationFields(byte[] tsData, bool value)
        {
            fixed (byte* pinnedData = &tsData[0])
            {
                TsPacket.SetHasAdaptationFields(pinnedData, value);
            }
        }

        public static bool GetHasAdaptationFields(byte[] tsData)
        {
            return ((tsData[3] & (1 << 5)) != 0);
        }

        public static bool GetHasPayload(byte[] tsData)
        {
            return ((tsData[3] & (1 << 4)) != 0);
        }

        public static unsafe void SetHasPayload(byte[] tsData, bool value)
        {
            fixed (byte* pinnedData = &tsData[0])
            {
                TsPacket.SetHasPayload(pinnedData, value);
            }
        }

        public static int GetContinuityCounter(byte[] tsData)
        {
            return (tsData[3] & 0xF);
        }

        public static void SetContinuityCounter(byte[] tsData, int value)
        {
            // Masked to four bits like the pointer version, so 16 wraps to 0.
            tsData[3] = (byte)((tsData[3] & 0xF0) | (value & 0xF));
        }
    }
}
