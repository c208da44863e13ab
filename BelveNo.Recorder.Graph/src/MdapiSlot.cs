using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using BelveNo.Common.Logging;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph.Mdapi;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Graph
{
    internal partial class MdapiSlot
    {
        #region Private member vars

        private IMdapiClear _mdapiClear;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Each slot has its own plugins directory, named from the card number and the one-based
        /// slot index. For example, card 2 with index 0 gives "Card2_1".
        /// </summary>
        public MdapiSlot(int index, int cardNumber)
        {
            this.Index = index;
            this.Filter = (IMdapiFilter)new MdapiFilter();
            this.Filter.SetPluginsDirectory("Card" + cardNumber.ToString() + "_" + (index + 1).ToString());
            // This is null when the filter doesn't implement IMdapiClear. StopDecoding then sends
            // an empty channel instead.
            _mdapiClear = this.Filter as IMdapiClear;
        }

        #endregion

        #region Public properties

        public int Index { get; private set; }

        public IMdapiFilter Filter { get; private set; }

        public ITuning CurrentlyDecoding { get; set; }

        public int CurrentlyDecodingCount { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the MDAPI service description for one tuning and sends it to the filter. The slot
        /// is then marked as decoding that tuning, with a count of 1.
        /// </summary>
        public void StartDecoding(TsProgram tsProgram, List<CA_System82> caSystems, ITuning tuning, int orbitalPosition)
        {
            TProgram82 tprogram82 = TProgram82.InitializeNew();
            // Name and Provider are 30 bytes, but CopyStringToBytes keeps the last byte for the
            // zero terminator, so at most 29 characters arrive.
            CopyStringToBytes(tprogram82.Name, tuning.Name.Substring(0, Math.Min(tuning.Name.Length, 30)));
            CopyStringToBytes(tprogram82.Provider, tuning.ProviderName.Substring(0, Math.Min(tuning.ProviderName.Length, 30)));
            tprogram82.Freq = (uint)tuning.Frequency;
            tprogram82.Afc = 0x44;  // 0x04 = unkown service, 0x40 = tune only to freq (noOrbitalMonitor) 
            tprogram82.Tp_id = (ushort)tsProgram.TransportStreamId;
            tprogram82.SID_pid = (ushort)tsProgram.ServiceId;
            tprogram82.PMT_pid = (ushort)tsProgram.PmtPid;
            tprogram82.PCR_pid = (ushort)tsProgram.PcrPid;
            // A negative orbital position is stored as 3600 plus it, so -50 becomes 3550. The
            // int's four bytes, in machine byte order, fill Extern_Buffer[0..3].
            byte[] businessDescriptorBytes = BitConverter.GetBytes(orbitalPosition < 0 ? 3600 + orbitalPosition : orbitalPosition);  // Negative orbital position
            tprogram82.Extern_Buffer[0] = businessDescriptorBytes[0];
            tprogram82.Extern_Buffer[1] = businessDescriptorBytes[1];
            tprogram82.Extern_Buffer[2] = businessDescriptorBytes[2];
            tprogram82.Extern_Buffer[3] = businessDescriptorBytes[3];

            TPids2Dec tpids2dec = TPids2Dec.InitializeNew();
            bool hasVideo = false;
            // Only the first stream of each kind sets that kind's PID. Because of else-if, a
            // stream counts for one kind only. Every stream, whatever its kind, goes into the
            // decode list until its 63 entries are full. Later streams are left out.
            foreach (TsProgramStream programStream in tsProgram.Streams)
            {
                if (programStream.IsVideo && tprogram82.Video_pid == 0)
                {
                    tprogram82.Video_pid = (ushort)programStream.ElementaryPid;
                    hasVideo = true;
                }
                else if (programStream.IsAudio && tprogram82.Audio_pid == 0)
                {
                    tprogram82.Audio_pid = (ushort)programStream.ElementaryPid;
                }
                else if (programStream.IsAC3 && tprogram82.AC3_pid == 0)
                {
                    tprogram82.AC3_pid = (ushort)programStream.ElementaryPid;
                }
                else if (programStream.IsTeletext && tprogram82.TeleText_pid == 0)
                {
                    tprogram82.TeleText_pid = (ushort)programStream.ElementaryPid;
                }
                if (tpids2dec.nbPids < tpids2dec.Pids.Length)
                {
                    tpids2dec.Pids[tpids2dec.nbPids++] = (ushort)programStream.ElementaryPid;
                }
            }
            // 0x01 when any video stream was found, otherwise 0x02.
            tprogram82.ServiceTyp = hasVideo ? (byte)0x01 : (byte)0x02;

            // CA_System82 holds 32 entries, so CA systems beyond the 32nd are not sent.
            tprogram82.CA_Nr = (ushort)Math.Min(32, caSystems.Count);
            Logger.Info("Found {0} CA systems:", tprogram82.CA_Nr);
            for (int caNum = 0; caNum < tprogram82.CA_Nr; caNum++)
            {
                tprogram82.CA_System82[caNum].CA_Typ = caSystems[caNum].CA_Typ;
                tprogram82.CA_System82[caNum].ECM = caSystems[caNum].ECM;
                tprogram82.CA_System82[caNum].EMM = caSystems[caNum].EMM;
                tprogram82.CA_System82[caNum].Provider_Id = caSystems[caNum].Provider_Id;
                Logger.Info("  CA_Typ 0x{0:x4}, ECM 0x{1:x4}, EMM 0x{2:x4}, Provider_Id 0x{3:x4}",
                    tprogram82.CA_System82[caNum].CA_Typ, tprogram82.CA_System82[caNum].ECM, tprogram82.CA_System82[caNum].EMM, tprogram82.CA_System82[caNum].Provider_Id);
            }
            // The first CA system's ECM, or 0 when there is none.
            tprogram82.ECM_PID = tprogram82.CA_Nr == 0 ? (ushort)0 : tprogram82.CA_System82[0].ECM;

            SendChannelChange(ref tprogram82, ref tpids2dec);

            CurrentlyDecoding = tuning;
            CurrentlyDecodingCount = 1;
        }

        /// <summary>
        /// Uses IMdapiClear when the filter offers it. Otherwise it sends an all-zero program with
        /// an empty PID list. The decoding state is reset either way.
        /// </summary>
        public void StopDecoding()
        {
            if (_mdapiClear != null)
            {
                _mdapiClear.ClearChannel();
            }
            else
            {
                TProgram82 tprogram82 = TProgram82.InitializeNew();
                TPids2Dec tpids2dec = TPids2Dec.InitializeNew();
                SendChannelChange(ref tprogram82, ref tpids2dec);
            }
            CurrentlyDecoding = null;
            CurrentlyDecodingCount = 0;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Both structures are copied to unmanaged memory, which is freed in finally whether or not
        /// the filter call throws. Exceptions are only logged, so callers go on as if the change
        /// was sent.
        /// </summary>
        private void SendChannelChange(ref TProgram82 tp82, ref TPids2Dec pids)
        {
            IntPtr pTProgram82 = Marshal.AllocHGlobal(Marshal.SizeOf(tp82));
            IntPtr pTPids2dec = Marshal.AllocHGlobal(Marshal.SizeOf(pids));
            try
            {
                Marshal.StructureToPtr(tp82, pTProgram82, true);
                Marshal.StructureToPtr(pids, pTPids2dec, true);

                // This is the moment of truth!
                // Log the call, as when things fail inside MDAPI, they will most likely crash the host process with no valueable debug output.
                Logger.Info("MDAPI: sending channel change to filter");
                Filter.ChangeChannelTP82_Ex(pTProgram82, pTPids2dec);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            finally
            {
                Marshal.FreeHGlobal(pTProgram82);
                Marshal.FreeHGlobal(pTPids2dec);
            }
        }

        /// <summary>
        /// Copies the ASCII bytes and always writes a zero terminator, so at most
        /// destination.Length - 1 characters fit. Null text gives an empty string. Non-ASCII
        /// characters arrive as '?'.
        /// </summary>
        private void CopyStringToBytes(byte[] destination, string text)
        {
            int i = 0;
            if (text != null)
            {
                byte[] destBytes = Encoding.ASCII.GetBytes(text);
                for (; i < Math.Min(destBytes.Length, destination.Length - 1); ++i)
                {
                    destination[i] = destBytes[i];
                }
            }
            destination[i] = 0x00;
        }

        #endregion
    }
}
