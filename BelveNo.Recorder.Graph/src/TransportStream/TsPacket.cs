namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Field access for 188-byte transport stream packets. The pointer overloads advance only their
    /// own copy of the pointer, so the caller's pointer is unchanged.
    /// </summary>
    public static class TsPacket
    {
        public const int Length = 188;
        public const int HeaderLength = 4;
        public const byte SyncByte = 0x47;

        /// <summary>
        /// Writes a sync byte, an all-zero header (PID 0, no flags, counter 0) and 0xFF stuffing
        /// for the rest. data must have 188 writable bytes.
        /// </summary>
        public static unsafe void Reset(byte* data)
        {
            *data++ = SyncByte;
            *data++ = 0x00;
            *data++ = 0x00;
            *data++ = 0x00;
            for (int i = HeaderLength; i < Length; i++)
            {
                *data++ = 0xFF;
            }
        }

        /// <summary>
        /// Checks the sync byte only, not any other header field.
        /// </summary>
        public static unsafe bool IsValid(byte* data)
        {
            return (*data == SyncByte);
        }

        public static unsafe bool IsScrambled(byte* data)
        {
            // Only values 2 and 3 count as scrambled here, not the reserved value 1.
            int scramblingControl = GetTransportScramblingControl(data);

            // 00 - Not scrambled.
            // 01 - Reserved for future use.
            // 10 - Scrambled with even key.
            // 11 - Scrambled with odd key.

            return (scramblingControl != 0 && scramblingControl != 1);
        }

        public static unsafe bool GetTransportError(byte* data)
        {
            return (((*(++data)) & 0x80) != 0);
        }

        public static unsafe bool GetPayloadUnitStart(byte* data)
        {
            return (((*(++data)) & 0x40) != 0);
        }

        public static unsafe void SetPayloadUnitStart(byte* data, bool payloadUnitStart)
        {
            if (payloadUnitStart)
            {
                ++data;
                *data = (byte)(*data | 0x40);
            }
            else
            {
                ++data;
                *data = (byte)(*data & 0xBF);
            }
        }

        public static unsafe bool GetTransportPriority(byte* data)
        {
            return (((*(++data)) & 0x20) != 0);
        }

        public static unsafe void SetPid(byte* data, int pid)
        {
            // The top three flag bits of byte 1 are kept. pid must fit in 13 bits (0 to 8191),
            // because higher bits would overwrite those flags.
            ++data;
            *data = (byte)((*data & 0xE0) | (pid >> 8));
            *(++data) = (byte)(pid & 0xFF);
        }

        public static unsafe int GetPid(byte* data)
        {
            data++;
            // For example, bytes 0x41 0x00 give PID 0x100 = 256, with the payload-unit-start bit
            // masked off.
            return (((*(data++) & 0x1F) << 8) + (*data));
        }

        public static unsafe int GetTransportScramblingControl(byte* data)
        {
            data += 3;
            // The control value is the top two bits of byte 3.
            return (*data >> 6);
        }

        /// <summary>
        /// Set the transport scrambling control bits
        /// </summary>
        /// <param name="data">TS packet</param>
        /// <param name="transportScramblingControl">Transport Scrambling Control (TSC) (2 bits)</param>
        public static unsafe void SetTransportScramblingControl(byte* data, int transportScramblingControl)
        {
            // Only the low two bits of the value survive the byte cast, e.g. 5 stores 1.
            data += 3;
            *data = (byte)((*data & 0x3F) | (transportScramblingControl << 6));
        }

        public static unsafe bool GetHasAdaptationFields(byte* data)
        {
            data += 3;
            // The adaptation field flag is bit 0x20 of byte 3, and the payload flag is 0x10.
            return (((*data) & 0x20) != 0);
        }

        public static unsafe void SetHasAdaptationFields(byte* data, bool value)
        {
            data += 3;
            if (value)
                *data = (byte)(*data | 0x20);
            else
                *data = (byte)(*data & 0xDF);
        }

        public static unsafe bool GetHasPayload(byte* data)
        {
            data += 3;
            return (((*data) & 0x10) != 0);
        }

        public static unsafe void SetHasPayload(byte* data, bool value)
        {
            data += 3;
            if (value)
                *data = (byte)(*data | 0x10);
            else
                *data = (byte)(*data & 0xEF);
        }

        public static unsafe int GetContinuityCounter(byte* data)
        {
            data += 3;
            return (*data & 0x0F);
        }

        public static unsafe void SetContinuityCounter(byte* data, int value)
        {
            // The value is masked to 4 bits, so a counter incremented past 15 wraps, e.g. 16
            // stores 0.
            data += 3;
            *data = (byte)((*data & 0xF0) | (value & 0x0F));
        }

        public static byte[] NewTsPacket()
        {
            byte[] tsPacket = new byte[Length];
            Reset(tsPacket);
            return tsPacket;
        }

        public static unsafe void Reset(byte[] tsData)
        {
            // &tsData[0] throws for an empty array. Pinning keeps the array in place during the
            // pointer call.
            fixed (byte* pData = &tsData[0])
            {
                Reset(pData);
            }
        }

        public static bool IsValid(byte[] tsData)
        {
            return tsData[0] == SyncByte;
        }

        public static bool IsScrambled(byte[] tsData)
        {
            // Any nonzero control value counts here, including the reserved value 1.
            return (GetTransportScramblingControl(tsData) != 0);
        }

        public static bool GetTransportError(byte[] tsData)
        {
            return ((tsData[1] & 0x80) != 0);
        }

        public static bool GetPayloadUnitStart(byte[] tsData)
        {
            return ((tsData[1] & 0x40) != 0);
        }

        public static unsafe void SetPayloadUnitStart(byte[] tsData, bool payloadUnitStart)
        {
            fixed (byte* pData = &tsData[0])
            {
                SetPayloadUnitStart(pData, payloadUnitStart);
            }
        }

        public static bool GetTransportPriority(byte[] tsData)
        {
            return ((tsData[1] & 0x20) != 0);
        }

        public static void SetPid(byte[] tsData, int pid)
        {
            // Same layout and 13-bit limit as the pointer overload.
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

        /// <summary>
        /// Set the transport scrambling control bits
        /// </summary>
        /// <param name="tsData">TS packet</param>
        /// <param name="transportScramblingControl">Transport Scrambling Control (TSC) (2 bits)</param>
        public static void SetTransportScramblingControl(byte[] tsData, int transportScramblingControl)
        {
            tsData[3] = (byte)((tsData[3] & 0x3F) | (transportScramblingControl << 6));
        }

        public static unsafe void SetHasAdaptationFields(byte[] tsData, bool value)
        {
            fixed (byte* pData = &tsData[0])
            {
                SetHasAdaptationFields(pData, value);
            }
        }

        public static bool GetHasAdaptationFields(byte[] tsData)
        {
            return (((tsData[3]) & 0x20) != 0);
        }

        public static bool GetHasPayload(byte[] tsData)
        {
            return (((tsData[3]) & 0x10) != 0);
        }

        public static unsafe void SetHasPayload(byte[] tsData, bool value)
        {
            fixed (byte* pData = &tsData[0])
            {
                SetHasPayload(pData, value);
            }
        }

        public static int GetContinuityCounter(byte[] tsData)
        {
            return (tsData[3] & 0x0F);
        }

        public static void SetContinuityCounter(byte[] tsData, int value)
        {
            tsData[3] = (byte)((tsData[3] & 0xF0) | (value & 0x0F));
        }

    }
}
