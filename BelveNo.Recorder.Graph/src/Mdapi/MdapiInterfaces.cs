using System;
using System.Runtime.InteropServices;

namespace BelveNo.Recorder.Graph.Mdapi
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CA_System82
    {
        public ushort CA_Typ;
        public ushort ECM;
        public ushort EMM;
        public uint Provider_Id;
    }

    public interface IMdapiFilter
    {
        void SetPluginsDirectory(string directory);

        void ChangeChannelTP82_Ex(IntPtr tprogram82, IntPtr tpids2dec);
    }

    public interface IMdapiClear
    {
        void ClearChannel();
    }

    /// <summary>
    /// The MDAPI decoding filter is a Windows COM filter Mono cannot load; this managed
    /// replacement accepts the calls and decodes nothing.
    /// </summary>
    public class MdapiFilter : IMdapiFilter, IMdapiClear
    {
        public void SetPluginsDirectory(string directory)
        {
        }

        public void ChangeChannelTP82_Ex(IntPtr tprogram82, IntPtr tpids2dec)
        {
        }

        public void ClearChannel()
        {
        }
    }
}
