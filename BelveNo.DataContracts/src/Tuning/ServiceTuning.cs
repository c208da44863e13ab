using System.Runtime.Serialization;
using BelveNo.Recorder.Constants;

namespace BelveNo.DataContracts.Tuning
{
    /// <summary>
    /// The tuning details of a live stream's service, with the fields of its card type filled in.
    /// </summary>
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ServiceTuning
    {
        [DataMember] public CardType CardType { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string ProviderName { get; set; }
        [DataMember] public int ONID { get; set; }
        [DataMember] public int TSID { get; set; }
        [DataMember] public int SID { get; set; }
        [DataMember] public int Frequency { get; set; }
        [DataMember] public Modulation Modulation { get; set; }
        [DataMember] public int SymbolRate { get; set; }
        [DataMember] public FecCodeRate InnerFecRate { get; set; }
        [DataMember] public FecCodeRate OuterFecRate { get; set; }
        [DataMember] public int OrbitalPosition { get; set; }
        [DataMember] public SignalPolarisation SignalPolarisation { get; set; }
        [DataMember] public bool IsDvbS2 { get; set; }
        [DataMember] public Pilot Pilot { get; set; }
        [DataMember] public RollOff RollOff { get; set; }
        [DataMember] public int Bandwidth { get; set; }
        [DataMember] public TransmissionMode TransmissionMode { get; set; }
        [DataMember] public GuardInterval GuardInterval { get; set; }
        [DataMember] public HAlpha HierarchyAlpha { get; set; }
        [DataMember] public FecCodeRate LPInnerFecRate { get; set; }
        [DataMember] public int PhysicalChannel { get; set; }
        [DataMember] public bool IsFreeToAir { get; set; }
        [DataMember] public int SignalQuality { get; set; }
        [DataMember] public int SignalStrength { get; set; }
    }
}
