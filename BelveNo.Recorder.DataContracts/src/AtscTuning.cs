/*
 * Holds one ATSC tuning record as a serializable data contract whose setters track edits. Each
 * property setter compares the incoming value with the stored field and ORs the result into
 * _isModified. The flag therefore only turns on through setters, and it goes back to false only
 * when IsModified is assigned directly. ONID, MajorChannel and MinorChannel all read and write the
 * same _onid field, with the major channel in the upper 16 bits and the minor channel in the lower
 * 16. Clone returns a shallow field-by-field copy that keeps the current modified flag.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.DataContracts
{
    /// <summary>
    /// [DataMember] sits on the fields rather than the properties, so serialization reads and
    /// writes the fields directly; deserialization restores _isModified as sent and bypasses the
    /// change-tracking setters.
    /// </summary>
    [DataContract]
    public class AtscTuning : ITuning, IAtscTransponder, ITransponder, ICloneable
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _atscTuningId = default(Guid);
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
        int _physicalChannel;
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
        /// Plain get/set with no comparison; assign false after persisting so later setter calls
        /// start a fresh change record.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
        }
        public Guid AtscTuningId
        {
            get { return _atscTuningId; }
            set
            {
                // Assigning the value already held leaves the flag as it was; the |= keeps an
                // earlier change from being forgotten when a later assignment is a no-op.
                _isModified |= (_atscTuningId != value);
                _atscTuningId = value;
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
                // String != compares contents, so assigning an equal string from another instance
                // does not mark the record.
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
        /// -1 is the stored sentinel for no number; the field starts at -1 so a new record reports
        /// null.
        /// </summary>
        [DataMember]
        int _logicalChannelNumber = -1;
        public int? LogicalChannelNumber
        {
            get { return (_logicalChannelNumber != -1 ? _logicalChannelNumber : (int?)null); }
            set
            {
                // Null maps to -1 before the comparison, so clearing an already empty number is
                // not a change; assigning -1 explicitly also reads back as null.
                var logicalChannelNumber = (value.HasValue ? value.Value : -1);
                _isModified |= (_logicalChannelNumber != logicalChannelNumber);
                _logicalChannelNumber = logicalChannelNumber;
            }
        }
        /// <summary>
        /// Shares _onid with MajorChannel and MinorChannel: setting ONID replaces both packed
        /// channel numbers at once.
        /// </summary>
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
        #region IAtscTransponder interface properties

        public int PhysicalChannel
        {
            get { return _physicalChannel; }
            set
            {
                _isModified |= (_physicalChannel != value);
                _physicalChannel = value;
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
        public int MajorChannel
        {
            // Example: _onid 0x00050003 gives major 5 here and minor 3 below. >> is an arithmetic
            // shift, so if bit 31 is set the result is negative.
            get { return (_onid >> 16); }
            // This setter marks the record modified when it changes _onid. A value
            // wider than 16 bits shifts past bit 31 and loses its top bits.
            set { var onid = ((_onid & 0xFFFF) | (value << 16)); _isModified |= (_onid != onid); _onid = onid; }
        }
        public int MinorChannel
        {
            // Masks to the low 16 bits, so the result is always in 0..65535 whatever the major
            // part holds.
            get { return (_onid & 0xFFFF); }
            // Value is ORed in without masking, so a value above 0xFFFF also sets bits in the
            // major channel. This setter marks the record modified when it changes _onid.
            set { var onid = ((_onid & ~0xFFFF) | value); _isModified |= (_onid != onid); _onid = onid; }
        }
        #endregion

        public int? TextEncodingCodePage
        {
            get { return _textEncodingCodePage; }
            // The int? comparison is lifted: going from null to any code page counts as a change,
            // null to null does not.
            set { _isModified |= (_textEncodingCodePage != value); _textEncodingCodePage = value; }
        }

        public override string ToString()
        {
            // Formatting is delegated to the static AtscTransponder.ToString, passed this
            // instance.
            return AtscTransponder.ToString(this);
        }

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies every field, _isModified included, so a clone of a modified
            // record reports modified too; the only reference fields are strings, which cannot
            // change, so edits to the clone never reach the original.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
