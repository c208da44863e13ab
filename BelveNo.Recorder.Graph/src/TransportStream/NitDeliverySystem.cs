using System.Collections.Generic;
using DirectShowLib.BDA;
using GuardInterval = DirectShowLib.BDA.GuardInterval;
using TransmissionMode = DirectShowLib.BDA.TransmissionMode;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// A delivery system scanned by the NIT.
    /// </summary>
    public class NitDeliverySystem
    {
        #region Constructor

        /// <summary>
        /// TsPrograms starts as an empty list. Which tuning properties below are filled depends on
        /// DeliverySystem.
        /// </summary>
        public NitDeliverySystem(DeliverySystem deliverySystem)
        {
            this.DeliverySystem = deliverySystem;
            this.TsPrograms = new List<TsProgram>();
        }

        #endregion

        #region Public properties

        // General properties

        public DeliverySystem DeliverySystem { get; private set; }

        public bool IsCurrentNetwork { get; set; }

        public int NetworkId { get; set; }

        public int TransportStreamId { get; set; }

        public string NetworkName { get; set; }

        public bool OtherFrequencyInUse { get; set; }

        /// <summary>
        /// Programs found on this delivery system. The list starts empty.
        /// </summary>
        public List<TsProgram> TsPrograms { get; set; }

        // Tuning properties

        public int Frequency { get; set; }

        #region Satellite properties

        public BinaryConvolutionCodeRate InnerFec { get; set; }

        public int SymbolRate { get; set; }

        public int OrbitalPosition { get; set; }

        public bool IsDvbS2 { get; set; }

        public RollOff RollOff { get; set; }

        public Polarisation Polarisation { get; set; }

        #endregion

        #region DVB-C properties

        public ModulationType Modulation { get; set; }

        public FECMethod OuterFecMethod { get; set; }

        #endregion

        #region DVB-T properties

        public BinaryConvolutionCodeRate LPInnerFec { get; set; }

        public int Bandwidth { get; set; }

        public GuardInterval GuardInterval { get; set; }

        public TransmissionMode TransmissionMode { get; set; }

        public HierarchyAlpha HAlpha { get; set; }

        #endregion

        #endregion
    }
}
