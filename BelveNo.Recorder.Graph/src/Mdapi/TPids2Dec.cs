using System.Runtime.InteropServices;

namespace BelveNo.Recorder.Graph.Mdapi
{
    /// <summary>
    /// Structure passed to MDAPI to enable certain streams to be decoded.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TPids2Dec
    {
        /// <summary>
        /// Fixed at 63 entries. nbPids says how many are in use.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 63)]
        public ushort[] Pids;
        public ushort nbPids;

        /// <summary>
        /// Use this rather than default(TPids2Dec) so that Pids is allocated at its marshalled
        /// size.
        /// </summary>
        public static TPids2Dec InitializeNew()
        {
            return new TPids2Dec { Pids = new ushort[63] };
        }
    }
}
