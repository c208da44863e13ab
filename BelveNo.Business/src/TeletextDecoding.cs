/// <summary>
/// Static helpers that read teletext fields from raw packet bytes by passing each byte through the
/// 256-entry hamming table, and that write page numbers back through the 16-entry invhamming table.
/// Readers index the table with a whole byte, so the table lookup itself cannot go out of range;
/// callers treat a result of 255 as a failed lookup. DecodeDisplayPageNumber and EncodePageNumber
/// use the same four bytes after offset + 4, with the same bit widths.
/// </summary>
internal sealed class TeletextDecoding
{
    static byte[] hamming = new byte[]
	{
		1, 255, 1, 1, 255, 0, 1, 255, 255, 2, 1, 255, 10, 255, 255, 7,
		255, 0, 1, 255, 0, 0, 255, 0, 6, 255, 255, 11, 255, 0, 3, 255,
		255, 12, 1, 255, 4, 255, 255, 7, 6, 255, 255, 7, 255, 7, 7, 7,
		6, 255, 255, 5, 255, 0, 13, 255, 6, 6, 6, 255, 6, 255, 255, 7,
		255, 2, 1, 255, 4, 255, 255, 9, 2, 2, 255, 2, 255, 2, 3, 255,
		8, 255, 255, 5, 255, 0, 3, 255, 255, 2, 3, 255, 3, 255, 3, 3,
		4, 255, 255, 5, 4, 4, 4, 255, 255, 2, 15, 255, 4, 255, 255, 7,
		255, 5, 5, 5, 4, 255, 255, 5, 6, 255, 255, 5, 255, 14, 3, 255,
		255, 12, 1, 255, 10, 255, 255, 9, 10, 255, 255, 11, 10, 10, 10, 255,
		8, 255, 255, 11, 255, 0, 13, 255, 255, 11, 11, 11, 10, 255, 255, 11,
		12, 12, 255, 12, 255, 12, 13, 255, 255, 12, 15, 255, 10, 255, 255, 7,
		255, 12, 13, 255, 13, 255, 13, 13, 6, 255, 255, 11, 255, 14, 13, 255,
		8, 255, 255, 9, 255, 9, 9, 9, 255, 2, 15, 255, 10, 255, 255, 9,
		8, 8, 8, 255, 8, 255, 255, 9, 8, 255, 255, 11, 255, 14, 3, 255,
		255, 12, 15, 255, 4, 255, 255, 9, 15, 255, 15, 15, 255, 14, 15, 255,
		8, 255, 255, 5, 255, 14, 13, 255, 255, 14, 15, 255, 14, 14, 255, 14
	};

	static byte[] invhamming = new byte[16]
	{
		0x15,0x02,0x49,0x5E,0x64,0x73,0x38,0x2F,
		0xD0,0xC7,0x8C,0x9B,0xA1,0xB6,0xFD,0xEA
	};

    public static byte LookupByte(byte[] dest, int p)
    {
        return hamming[dest[p]];
    }

    public static byte[] TranslateBytes(byte[] dest, int p, int count)
    {
        byte[] rb = new byte[count];
        // Positions past the end of dest give 0 instead of throwing: with a 10-byte dest, p 8 and
        // count 4, the result is two looked-up bytes followed by 0 and 0.
        for (int count2 = 0; count2 < count; count2++)
        {
            if (p < dest.Length)
            {
                rb[count2] = hamming[dest[p]];
            }
            else
            {
                rb[count2] = 0;
            }
            p++;
        }
        return rb;
    }

    public static int DecodeMagazineNumber(byte[] p, int offset)
    {
        int b1 = hamming[p[offset + 0]], b2 = hamming[p[offset + 1]];
        // 255 has every bit set, so a 255 from either lookup makes the OR 255 and returns -1;
        // otherwise b1 = 9 and b2 = 1 give 1 + 2 = 3.
        if ((b1 | b2) == 255) return -1;
        return (b1 >> 3) + (b2 << 1);
    }

    public static int DecodeHeaderPageNumber(byte[] p, int offset)
    {
        int a0 = hamming[p[offset + 0]];
        // A first value of 0 counts as 8; with tens 9 and units 9 the result is 8*256 + 9*16 + 9 =
        // 0x899. None of these lookups is checked for 255.
        if (a0 == 0) a0 = 8;
        int a1 = hamming[p[(offset + 2) + 0]];
        int a2 = hamming[p[(offset + 2) + 1]];
        return a0 * 256 + a2 * 16 + a1;
    }

    public static int DecodeDisplayPageNumber(byte[] p, int offset)
    {
        return ((hamming[p[(offset + 4) + 3]] & 0x3) << 12) + (hamming[p[(offset + 4) + 2]] << 8) + ((hamming[p[(offset + 4) + 1]] & 0x7) << 4) + ((hamming[p[(offset + 4) + 0]] & 0xf));
    }

    public static int DecodeDesignationCode(byte[] p, int offset)
    {
        byte a0 = hamming[p[offset + 0]];
        if (a0 == 255)
            return 0;
        // Bits 3, 2 and 1 of a0 land reversed in bits 0, 1 and 2: a0 = 10 (1010) gives 101, which
        // is 5.
        return (((a0 >> 3) & 1) | ((a0 >> 2) & 1) << 1 | ((a0 >> 1) & 1) << 2);
    }

    private static bool bit1(byte[] data, int bitOffset)
    {
        return bit_i(data, bitOffset + 5, 8);
    }

    private static bool bit2(byte[] data, int bitOffset)
    {
        return bit_i(data, bitOffset + 8, 2);
    }

    public static bool IsNewsFlashFlagSet(byte[] data, int bitOffset)
    {
        return bit_i(data, bitOffset + 7, 4);
    }

    public static bool IsUpdateIndicatorSet(byte[] data, int bitOffset)
    {
        return bit_i(data, bitOffset + 8, 2);

    }

    public static bool IsInterruptedSequenceSet(byte[] data, int bitOffset)
    {
        return bit_i(data, bitOffset + 9, 1);
    }

    /// <summary>
    /// bitOffset is used as a byte index. The result is true only when every bit of test is set, so
    /// a lookup of 255 passes any test.
    /// </summary>
    private static bool bit_i(byte[] data, int bitOffset, int test)
    {
        byte bit = hamming[data[bitOffset]];
        return ((bit & test) == test);
    }

    public static void EncodePageNumber(byte[] b, int offset, int num)
    {
        // Writes 4, 3, 4 and 2 bits of num, so bit 7 and every bit above 13 are dropped. For
        // 0x1234, the values 4, 3, 2 and 1 go through invhamming into offset+4 to offset+7.
        b[(offset + 0 + 4)] = invhamming[num & 0x0f]; num >>= 4;
        b[(offset + 1 + 4)] = invhamming[num & 0x07]; num >>= 4;
        b[(offset + 2 + 4)] = invhamming[num & 0x0f]; num >>= 4;
        b[(offset + 3 + 4)] = invhamming[num & 0x03];
        // no return, output to buffer
    }
}
