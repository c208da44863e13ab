/*
 * Describes a scanned service and its link to a channel as data contracts with setter-driven
 * change tracking. Service holds per-broadcast-type tuning records and a ServiceChannelLink in
 * plain auto-properties, so replacing them never marks the service. Unlike Card's, its IsModified
 * does not consult them; each nested record tracks its own edits. ServiceChannelLink follows the
 * same setter pattern on its three fields.
 */
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;
using System;

namespace BelveNo.Recorder.DataContracts
{
    [DataContract]
    public class Service
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _serviceId = default(Guid);
        [DataMember]
        ServiceType _serviceType;
        [DataMember]
        string _displayName = null;
        /// <summary>
        /// -1 means no number; the property below converts it to and from null.
        /// </summary>
        [DataMember]
        int _logicalChannelNumber = -1;
        [DataMember]
        bool _visible;
        [DataMember]
        DateTime _lastScanUpdateTime = default(DateTime);
        [DataMember]
        int _sequence;

        public bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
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
        public ServiceType ServiceType
        {
            get { return _serviceType; }
            set
            {
                _isModified |= (_serviceType != value);
                _serviceType = value;
            }
        }
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _isModified |= (_displayName != value);
                _displayName = value;
            }
        }
        public int? LogicalChannelNumber
        {
            get { return (_logicalChannelNumber != -1 ? _logicalChannelNumber : (int?)null); }
            set
            {
                var logicalChannelNumber = (value.HasValue ? value.Value : -1);
                _isModified |= (_logicalChannelNumber != logicalChannelNumber);
                _logicalChannelNumber = logicalChannelNumber;
            }
        }
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _isModified |= (_visible != value);
                _visible = value;
            }
        }
        public DateTime LastScanUpdateTime
        {
            get { return _lastScanUpdateTime; }
            set
            {
                // DateTime != compares ticks only, so a change of Kind alone is not counted as a
                // modification.
                _isModified |= (_lastScanUpdateTime != value);
                _lastScanUpdateTime = value;
            }
        }
        public int Sequence
        {
            get { return _sequence; }
            set
            {
                _isModified |= (_sequence != value);
                _sequence = value;
            }
        }
        /// <summary>
        /// An auto-property outside change tracking, so editing it leaves IsModified unchanged.
        /// </summary>
        [DataMember]
        public TuningFlags TuningFlags { get; set; }
        /// <summary>
        /// Each tuning property defaults to null, and no code in this class ties which of them are
        /// set to TuningFlags.
        /// </summary>
        [DataMember]
        public AtscTuning AtscTuning { get; set; }
        [DataMember]
        public DvbSTuning DvbSTuning { get; set; }
        [DataMember]
        public DvbTTuning DvbTTuning { get; set; }
        [DataMember]
        public DvbCTuning DvbCTuning { get; set; }
        [DataMember]
        public ServiceChannelLink ServiceChannelLink { get; set; }
    }

    /// <summary>
    /// A separate object with its own flag: edits here show in ServiceChannelLink.IsModified but
    /// not in the owning Service's.
    /// </summary>
    [DataContract]
    public class ServiceChannelLink
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _serviceId = default(Guid);
        /// <summary>
        /// Defaults to Guid.Empty and, unlike Card's optional keys, is not exposed as null.
        /// </summary>
        [DataMember]
        Guid _linkedChannelId = default(Guid);
        [DataMember]
        string _linkedChannelName = null;

        public bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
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
        public Guid LinkedChannelId
        {
            get { return _linkedChannelId; }
            set
            {
                _isModified |= (_linkedChannelId != value);
                _linkedChannelId = value;
            }
        }
        public string LinkedChannelName
        {
            get { return _linkedChannelName; }
            set
            {
                // Content comparison; going from null to an empty string counts as a change.
                _isModified |= (_linkedChannelName != value);
                _linkedChannelName = value;
            }
        }
    }
}
