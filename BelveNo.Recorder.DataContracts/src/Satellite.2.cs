/*
 * Holds the serializable description of a satellite tied to a card: its identifiers, orbital
 * position, name and DiSEqC setting. As in the tuning contracts, setters OR real changes into a
 * serialized _isModified flag that only IsModified can clear, and DiSEqC maps null onto a stored
 * 0.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.DataContracts
{
    [DataContract]
    public class Satellite
    {
        [DataMember]
        private bool _isModified;

        [DataMember]
        private Guid _satelliteId;
        [DataMember]
        private Guid _cardId;
        [DataMember]
        private int _orbitalPosition;
        [DataMember]
        private string _name;
        [DataMember]
        private int _diSEqC;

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
        public Guid SatelliteId
        {
            get
            {
                return _satelliteId;
            }
            set
            {
                _isModified |= (_satelliteId != value);
                _satelliteId = value;
            }
        }
        public Guid CardId
        {
            get
            {
                return _cardId;
            }
            set
            {
                _isModified |= (_cardId != value);
                _cardId = value;
            }
        }
        public int OrbitalPosition
        {
            get
            {
                return _orbitalPosition;
            }
            set
            {
                _isModified |= (_orbitalPosition != value);
                _orbitalPosition = value;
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
                _isModified |= (_name != value);
                _name = value;
            }
        }
        public int? DiSEqC
        {
            get
            {
                // A stored 0 means no DiSEqC setting and reads as null.
                if (_diSEqC != 0)
                {
                    return _diSEqC;
                }
                return null;
            }
            set
            {
                // Null and 0 both store 0, so setting null over a stored 0 is not counted as a
                // change, while setting 2 over 0 raises the flag.
                int di = (value.HasValue ? value.Value : 0);
                _isModified |= (_diSEqC != di);
                _diSEqC = di;
            }
        }
    }
}
