using System.Runtime.InteropServices;

namespace BelveNo.Recorder.Graph.Mdapi
{
    /// <summary>
    /// Structure passed to MDAPI to tune to a transponder and decyrption a certain service.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct TProgram82
    {
        /// <summary>
        /// Field order, types and SizeConst values define the unmanaged layout handed to the
        /// filter. Reordering or resizing any field shifts every later offset.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=30)]
        public byte[]       Name;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=30)]
        public byte[]       Provider;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=30)]
        public byte[]       Country;

        public uint         Freq;
        public byte         PType; 
        public byte         Voltage; 
        /// <summary>
        /// MdapiSlot.StartDecoding sets this to 0x44.
        /// </summary>
        public byte         Afc; 
        public byte         DiSEqC; 
        public uint         Symbolrate;
        public byte         Qam;
        public byte         Fec;
        public byte         Norm;

        public ushort       Tp_id;

        public ushort       Video_pid;
        public ushort       Audio_pid;
        public ushort       TeleText_pid;
        public ushort       PMT_pid;
        public ushort       PCR_pid;
        public ushort       ECM_PID;
        public ushort       SID_pid;
        public ushort       AC3_pid;
        public byte         TVType;

        public byte         ServiceTyp;
        public byte         CA_ID;

        public ushort       Temp_Audio;
        public ushort       FilterNr;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=256)]
        public byte[]       Filters;

        public ushort       CA_Nr;
        /// <summary>
        /// Only the first CA_Nr entries are meaningful.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=32)]
        public CA_System82[] CA_System82;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=5)]
        public byte[]       CA_Country;
        public byte         Marker;
        public ushort       Link_TP;
        public ushort       Link_SID;
        public byte         PDynamic;

        // - byte[0..3]   := the orbital position of the satellite
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=16)]
        public byte[]       Extern_Buffer;

        /// <summary>
        /// Allocates every array at its SizeConst length so the struct can be marshalled. Scalars
        /// start at zero, and StopDecoding sends this all-zero form as an empty channel.
        /// </summary>
        public static TProgram82 InitializeNew()
        {
            return new TProgram82
            {
                CA_System82 = new CA_System82[32],
                CA_Country = new byte[5],
                Country = new byte[30],
                Extern_Buffer = new byte[16],
                Filters = new byte[256],
                Name = new byte[30],
                Provider = new byte[30]
            };
        }
    }
}
