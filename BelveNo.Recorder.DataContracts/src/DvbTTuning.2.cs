/*
 * Holds the serializable settings of one DVB-T service: its identifiers, the transmitter
 * parameters (frequency, bandwidth, FEC rates, guard interval, transmission mode, hierarchy) and
 * its EPG options. Every field is a DataMember, including the change flag, so dirty state travels
 * with the data. Each setter other than IsModified ORs an inequality test into _isModified, so the
 * flag turns true only on a real change and stays true until a caller sets IsModified to false.
 * Two nullable properties are mapped onto stored sentinel values. Clone returns a shallow copy,
 * flag included, and ToString delegates to DvbTTransponder.ToString.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.DataContracts
{
    [DataContract]
    public class DvbTTuning : ITuning, IDvbTTransponder, ICloneable
    {
        /// <summary>
        /// Change flag shared by all property setters; they can only raise it, never clear it.
        /// </summary>
        [DataMember]
        private bool _isModified;

        [DataMember]
        private Guid _dvbTTuningId;
        [DataMember]
        private Guid _serviceId;
        [DataMember]
        private int _logicalChannelNumber = -1;
        [DataMember]
        private int _bandwidth;
        [DataMember]
        private FecCodeRate _lpInnerFecRate;
        [DataMember]
        private GuardInterval _guardInterval;
        [DataMember]
        private TransmissionMode _transmissionMode;
        [DataMember]
        private HAlpha _hierarchyAlpha;
        [DataMember]
        private string _name;
        [DataMember]
        private string _providerName;
        [DataMember]
        public bool _isFreeToAir;
        [DataMember]
        private int _onid;
        [DataMember]
        private int _tsid;
        [DataMember]
        private int _sid;
        [DataMember]
        private int _frequency;
        [DataMember]
        private FecCodeRate _innerFecRate;
        [DataMember]
        private Modulation _modulation;
        [DataMember]
        private bool _grabEpg;
        [DataMember]
        private bool _includeInEpg;
        [DataMember]
        private int _epgPid;
        [DataMember]
        private int? _textEncodingCodePage;

        /// <summary>
        /// The only setter that assigns the flag outright; setting false here is the one way to
        /// return to the unmodified state.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                _isModified = value;
            }
        }
        public Guid DvbTTuningId
        {
            get
            {
                return _dvbTTuningId;
            }
            set
            {
                // Compound OR keeps an earlier change recorded: assigning the same Guid again
                // leaves the flag as it was instead of resetting it.
                _isModified |= (_dvbTTuningId != value);
                _dvbTTuningId = value;
            }
        }
        public Guid ServiceId
        {
            get
            {
                return _serviceId;
            }
            set
            {
                _isModified |= (_serviceId != value);
                _serviceId = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String inequality compares contents, so assigning equal text (or null over null)
                // does not mark the object modified.
                _isModified |= (_name != value);
                _name = value;
            }
        }
        public string ProviderName
        {
            get
            {
                return _providerName;
            }
            set
            {
                _isModified |= (_providerName != value);
                _providerName = value;
            }
        }
        public bool IsFreeToAir
        {
            get
            {
                return _isFreeToAir;
            }
            set
            {
                _isModified |= (_isFreeToAir != value);
                _isFreeToAir = value;
            }
        }
        public int? LogicalChannelNumber
        {
            get
            {
                // The sentinel -1 is turned back into null; any other stored value, including 0,
                // is returned as is.
                if (_logicalChannelNumber != -1)
                {
                    return _logicalChannelNumber;
                }
                return null;
            }
            set
            {
                // Null is stored as -1 before comparing, so the change test works on stored
                // values: with -1 stored, setting null or -1 leaves the flag alone, while setting
                // 5 raises it; a value of -1 reads back as null.
                int lcn = (value.HasValue ? value.Value : -1);
                _isModified |= (_logicalChannelNumber != lcn);
                _logicalChannelNumber = lcn;
            }
        }
        public int ONID
        {
            get
            {
                return _onid;
            }
            set
            {
                _isModified |= (_onid != value);
                _onid = value;
            }
        }
        public int TSID
        {
            get
            {
                return _tsid;
            }
            set
            {
                _isModified |= (_tsid != value);
                _tsid = value;
            }
        }
        public int SID
        {
            get
            {
                return _sid;
            }
            set
            {
                _isModified |= (_sid != value);
                _sid = value;
            }
        }
        public int Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _isModified |= (_frequency != value);
                _frequency = value;
            }
        }
        public FecCodeRate InnerFecRate
        {
            get
            {
                return _innerFecRate;
            }
            set
            {
                _isModified |= (_innerFecRate != value);
                _innerFecRate = value;
            }
        }
        public Modulation Modulation
        {
            get
            {
                return _modulation;
            }
            set
            {
                _isModified |= (_modulation != value);
                _modulation = value;
            }
        }
        public int Bandwidth
        {
            get
            {
                return _bandwidth;
            }
            set
            {
                _isModified |= (_bandwidth != value);
                _bandwidth = value;
            }
        }
        public FecCodeRate LPInnerFecRate
        {
            get
            {
                return _lpInnerFecRate;
            }
            set
            {
                _isModified |= (_lpInnerFecRate != value);
                _lpInnerFecRate = value;
            }
        }
        public GuardInterval GuardInterval
        {
            get
            {
                return _guardInterval;
            }
            set
            {
                _isModified |= (_guardInterval != value);
                _guardInterval = value;
            }
        }
        public TransmissionMode TransmissionMode
        {
            get
            {
                return _transmissionMode;
            }
            set
            {
                _isModified |= (_transmissionMode != value);
                _transmissionMode = value;
            }
        }
        public HAlpha HierarchyAlpha
        {
            get
            {
                return _hierarchyAlpha;
            }
            set
            {
                _isModified |= (_hierarchyAlpha != value);
                _hierarchyAlpha = value;
            }
        }

        public bool GrabEpg
        {
            get
            {
                return _grabEpg;
            }
            set
            {
                _isModified |= (_grabEpg != value);
                _grabEpg = value;
            }
        }
        public bool IncludeInEpg
        {
            get
            {
                return _includeInEpg;
            }
            set
            {
                _isModified |= (_includeInEpg != value);
                _includeInEpg = value;
            }
        }
        public int EpgPid
        {
            get
            {
                return _epgPid;
            }
            set
            {
                _isModified |= (_epgPid != value);
                _epgPid = value;
            }
        }
        public int? TextEncodingCodePage
        {
            get
            {
                return _textEncodingCodePage;
            }
            set
            {
                // Lifted comparison on int?: null against null counts as equal, while null against
                // any code page counts as a change.
                _isModified |= (_textEncodingCodePage != value);
                _textEncodingCodePage = value;
            }
        }

        public override string ToString()
        {
            // Text form is built by the shared DvbTTransponder helper from this object's
            // transponder values.
            return DvbTTransponder.ToString(this);
        }

        public object Clone()
        {
            // MemberwiseClone copies every field, _isModified included; since the fields are value
            // types or immutable strings, changes to the copy do not reach the original.
            return this.MemberwiseClone();
        }
    }
}
