/*
 * Holds one DVB-C tuning record as a data contract whose setters record edits in a single
 * _isModified flag. Each setter ORs a not-equal check into the flag before storing. Re-assigning
 * an unchanged value leaves the flag alone, and only a direct IsModified assignment turns it off.
 * ONID here is a plain stored number with no packed channel fields, and LogicalChannelNumber maps
 * null to the stored -1. ToString hands formatting to DvbCTransponder, and Clone makes a shallow
 * copy.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.DataContracts
{
    /// <summary>
    /// Serialization works on the [DataMember] fields, not the properties, so _isModified is sent
    /// and restored as it stands.
    /// </summary>
    [DataContract]
    public class DvbCTuning : ITuning, IDvbCTransponder, ITransponder, ICloneable
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _dvbCTuningId = default(Guid);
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
        FecCodeRate _outerFecRate;
        [DataMember]
        int _symbolRate = 0;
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
        /// After saving, set this to false; setters never clear it.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
        }
        public Guid DvbCTuningId
        {
            get { return _dvbCTuningId; }
            set
            {
                _isModified |= (_dvbCTuningId != value);
                _dvbCTuningId = value;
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
        /// <summary>
        /// Declared among the properties but serialized like the other fields; -1 means no number.
        /// </summary>
        [DataMember]
        int _logicalChannelNumber = -1;
        public int? LogicalChannelNumber
        {
            get { return (_logicalChannelNumber != -1 ? _logicalChannelNumber : (int?)null); }
            set
            {
                // Example: with 7 stored, assigning null stores -1 and marks the record; assigning
                // null again compares -1 with -1 and changes nothing.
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
        #region IDvbCTransponder interface properties

        /// <summary>
        /// Compared as an enum by value; any value of the underlying type, declared member or not,
        /// is stored unchecked.
        /// </summary>
        public FecCodeRate OuterFecRate
        {
            get { return _outerFecRate; }
            set
            {
                _isModified |= (_outerFecRate != value);
                _outerFecRate = value;
            }
        }
        /// <summary>
        /// No range check: zero, the initial value, or a negative rate is stored as given.
        /// </summary>
        public int SymbolRate
        {
            get { return _symbolRate; }
            set
            {
                _isModified |= (_symbolRate != value);
                _symbolRate = value;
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
            // Lifted != on int?: going from null to a code page counts as a change, null to null
            // does not.
            set { _isModified |= (_textEncodingCodePage != value); _textEncodingCodePage = value; }
        }

        public override string ToString()
        {
            // Formatting is delegated to the static DvbCTransponder.ToString, passed this
            // instance.
            return DvbCTransponder.ToString(this);
        }

        #region ICloneable Members

        public object Clone()
        {
            // The copy includes _isModified and shares the string references; every other field is
            // a value type, so changing the clone's properties leaves the original untouched.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
