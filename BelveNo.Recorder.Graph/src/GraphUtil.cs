namespace BelveNo.Recorder.Graph
{
    public static class GraphUtil
    {
        /// <summary>Two nulls are equal; otherwise lengths and bytes must match.</summary>
        public static bool ByteArrayCompare(byte[] array1, byte[] array2)
        {
            if (array1 == null || array2 == null)
            {
                return array1 == array2;
            }
            if (array1.Length != array2.Length)
            {
                return false;
            }
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
