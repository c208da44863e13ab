internal static class ByteStreamTransform
{
    public static byte[] ApplyKeystream(byte[] key, byte[] clearText)
    {
        // Key must hold at least three bytes; clearText is changed in place and returned.
        byte keyByte = key[1];
        int length = clearText.Length;

        byte temp = (byte)((length + 11) ^ (keyByte + 7));

        uint seed = ((uint)key[2] << 8);
        seed += key[0];
        seed += ((uint)temp << 3);

        ushort iPos = 0;

        for (int i = 0; i < length; ++i)
        {
            // Each seed step gives 16 bits, used as two bytes: low byte first, then high.
            if ((i & 0x1) == 0)
            {
                seed = (seed * 214013) + 2531011;
                iPos = (ushort)(seed >> 16);
            }
            byte xor = (byte)iPos;
            iPos = (ushort)(iPos >> 8);

            byte orig = clearText[i];
            clearText[i] = (byte)(clearText[i] ^ keyByte ^ (temp + 3) ^ xor);
            // The next byte mixes in this input byte from before the transform.
            temp = orig;
        }
        return clearText;
    }
}
