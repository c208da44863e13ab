/*
 * Holds one DVB-S tuning record as a serializable data contract. Besides the common fields, it
 * stores satellite-specific values such as orbital position, polarisation, the DVB-S2 flag,
 * roll-off and pilot. Each setter compares the new value with the stored field and ORs the
 * difference into _isModified, so the flag builds up edits until IsModified is assigned.
 * LogicalChannelNumber is kept as an int with -1 for none and exposed as int?. ToString delegates
 * to DvbSTransponder, and Clone returns a shallow copy carrying the same modified flag.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.DataContracts
{
    /// <summary>
    /// Fields, not properties, carry [DataMember], so a deserialized record takes its field values,
    /// _isModified included, from the stream rather than through the setters.
    /// </summary>
    [DataContract]
    public class DvbSTuning : ITuning, IDvbSTransponder, ITransponder, ICloneable
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _dvbSTuningId = default(Guid);
        [DataMember]
        Guid _serviceId = default(Guid);
        [DataMember]
        string _name = null;
        [DataMember]
        string _providerName = null;
        [DataMember]
        public bool _isFreeToAir;
        [DataMember]
        int _onid;
        [DataMember]
        int _tsid;
        [DataMember]
        int _sid;
        [DataMember]
        int _frequency = 0;
        [DataMember]
        FecCodeRate _innerFecRate;
        [DataMember]
        Modulation _modulation;
        [DataMember]
        int _orbitalPosition = 0;
        [DataMember]
        int _symbolRate = 0;
        [DataMember]
        SignalPolarisation _signalPolarisation;
        [DataMember]
        bool _isDvbS2 = false;
        [DataMember]
        RollOff _rollOff;
        [DataMember]
        Pilot _pilot;
        [DataMember]
        bool _grabEpg = false;
        [DataMember]
        bool _includeInEpg = false;
        [DataMember]
        int _epgPid;
        [DataMember]
        int? _textEncodingCodePage = null;
        #region ITransponder interface properties

        /// <summary>
        /// Setters only raise this flag; clear it by assigning false once changes are saved.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
        }
        public Guid DvbSTuningId
        {
            get { return _dvbSTuningId; }
            set
            {
                _isModified |= (_dvbSTuningId != value);
                _dvbSTuningId = value;
            }
        }
        public Guid ServiceId
        {
            get { return _serviceId; }
            set
            {
                _isModified |= (_serviceId != value);
                _serviceId = value;
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                // String inequality is by content, so an equal string from a new instance is not a
                // change, while null to an empty string is.
                _isModified |= (_name != value);
                _name = value;
            }
        }
        public string ProviderName
        {
            get { return _providerName; }
            set
            {
                _isModified |= (_providerName != value);
                _providerName = value;
            }
        }
        public bool IsFreeToAir
        {
            get { return _isFreeToAir; }
            set
            {
                _isModified |= (_isFreeToAir != value);
                _isFreeToAir = value;
            }
        }
        [DataMember]
        int _logicalChannelNumber = -1;
        public int? LogicalChannelNumber
        {
            get { return (_logicalChannelNumber != -1 ? _logicalChannelNumber : (int?)null); }
            set
            {
                // Null and -1 both end as -1, so they are the same edit and both read back as
                // null.
                var logicalChannelNumber = (value.HasValue ? value.Value : -1);
                _isModified |= (_logicalChannelNumber != logicalChannelNumber);
                _logicalChannelNumber = logicalChannelNumber;
            }
        }
        public int ONID
        {
            get { return _onid; }
            set
            {
                _isModified |= (_onid != value);
                _onid = value;
            }
        }
        public int TSID
        {
            get { return _tsid; }
            set
            {
                _isModified |= (_tsid != value);
                _tsid = value;
            }
        }
        public int SID
        {
            get { return _sid; }
            set
            {
                _isModified |= (_sid != value);
                _sid = value;
            }
        }
        /// <summary>
        /// Stored as given with no unit conversion or range check.
        /// </summary>
        public int Frequency
        {
            get { return _frequency; }
            set
            {
                _isModified |= (_frequency != value);
                _frequency = value;
            }
        }
        public FecCodeRate InnerFecRate
        {
            get { return _innerFecRate; }
            set
            {
                _isModified |= (_innerFecRate != value);
                _innerFecRate = value;
            }
        }
        public Modulation Modulation
        {
            get { return _modulation; }
            set
            {
                _isModified |= (_modulation != value);
                _modulation = value;
            }
        }
        #endregion
        #region IDvbSTransponder interface properties

        /// <summary>
        /// Any int is accepted; zero is both the initial value and a storable position, so an unset
        /// position reads the same as zero.
        /// </summary>
        public int OrbitalPosition
        {
            get { return _orbitalPosition; }
            set
            {
                _isModified |= (_orbitalPosition != value);
                _orbitalPosition = value;
            }
        }
        public int SymbolRate
        {
            get { return _symbolRate; }
            set
            {
                _isModified |= (_symbolRate != value);
                _symbolRate = value;
            }
        }
        public SignalPolarisation SignalPolarisation
        {
            get { return _signalPolarisation; }
            set
            {
                _isModified |= (_signalPolarisation != value);
                _signalPolarisation = value;
            }
        }
        /// <summary>
        /// Stored independently of RollOff and Pilot; setting it false leaves those values in
        /// place.
        /// </summary>
        public bool IsDvbS2
        {
            get { return _isDvbS2; }
            set
            {
                _isModified |= (_isDvbS2 != value);
                _isDvbS2 = value;
            }
        }
        /// <summary>
        /// An enum compare; any value of the underlying type, declared or not, is stored.
        /// </summary>
        public RollOff RollOff
        {
            get { return _rollOff; }
            set
            {
                _isModified |= (_rollOff != value);
                _rollOff = value;
            }
        }
        public Pilot Pilot
        {
            get { return _pilot; }
            set
            {
                _isModified |= (_pilot != value);
                _pilot = value;
            }
        }
        public bool GrabEpg
        {
            get { return _grabEpg; }
            set
            {
                _isModified |= (_grabEpg != value);
                _grabEpg = value;
            }
        }
        public bool IncludeInEpg
        {
            get { return _includeInEpg; }
            set
            {
                _isModified |= (_includeInEpg != value);
                _includeInEpg = value;
            }
        }
        /// <summary>
        /// No initializer, so a new record starts at 0 until set.
        /// </summary>
        public int EpgPid
        {
            get { return _epgPid; }
            set
            {
                _isModified |= (_epgPid != value);
                _epgPid = value;
            }
        }
        #endregion

        public int? TextEncodingCodePage
        {
            get { return _textEncodingCodePage; }
            // Lifted comparison on int?: going from null to a value marks the record, null to null
            // does not.
            set { _isModified |= (_textEncodingCodePage != value); _textEncodingCodePage = value; }
        }

        public override string ToString()
        {
            // Formatting is delegated to the static DvbSTransponder.ToString, passed this
            // instance.
            return DvbSTransponder.ToString(this);
        }

        #region ICloneable Members

        public object Clone()
        {
            // Only _name and _providerName are references, and strings are immutable, so edits to
            // the clone never reach the original; the clone starts with the original's
            // _isModified.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
