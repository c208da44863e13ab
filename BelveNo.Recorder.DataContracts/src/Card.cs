/*
 * Describes a tuner card and its name/value settings as data contracts with per-field change
 * tracking. Card setters OR a not-equal test into _isModified. The IsModified getter also folds in
 * the flag of every CardSetting in CardSettings, so a change to any setting makes the card report
 * as modified. Optional Guid keys are stored as Guid.Empty and exposed as null. CardSetting keeps
 * its value as a string, written with invariant culture by SetValue and parsed back by the typed
 * getters.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Globalization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.DataContracts
{
    /// <summary>
    /// Fields carry [DataMember], so a deserialized card keeps the _isModified value it was sent
    /// with rather than one computed by setters.
    /// </summary>
    [DataContract]
    public class Card
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        Guid _cardId = default(Guid);
        [DataMember]
        int _cardNumber;
        [DataMember]
        CardType _cardType;
        [DataMember]
        string _name = null;
        [DataMember]
        string _devicePath = null;
        [DataMember]
        CardInputType _inputType;
        [DataMember]
        Guid _hybridUniqueKey = Guid.Empty;
        [DataMember]
        int _camLimit;
        [DataMember]
        bool _isEnabled;
        [DataMember]
        bool _isMdapiEnabled;
        [DataMember]
        Guid _lnbTypeKey = Guid.Empty;
        [DataMember]
        int _lowOscillatorFrequency;
        [DataMember]
        int _highOscillatorFrequency;
        [DataMember]
        int _lnbSwitchFrequency;
        [DataMember]
        bool _isPresent = false;

        public bool IsModified
        {
            get
            {
                // The loop runs only while the card is not yet marked; a modified setting is
                // written into _isModified, so the card stays modified even after that setting's
                // flag is cleared. To reset, clear each setting's IsModified before setting this
                // one to false, or the next read sets it again.
                if (this.CardSettings != null && !_isModified)
                {
                    // A null entry in CardSettings throws NullReferenceException on this read.
                    foreach (CardSetting cardSetting in this.CardSettings)
                    {
                        _isModified |= cardSetting.IsModified;
                    }
                }
                return _isModified;
            }
            set
            {
                // Does not touch the settings' own flags.
                _isModified = value;
            }
        }
        public Guid CardId
        {
            get { return _cardId; }
            set
            {
                _isModified |= (_cardId != value);
                _cardId = value;
            }
        }
        public int CardNumber
        {
            get { return _cardNumber; }
            set
            {
                _isModified |= (_cardNumber != value);
                _cardNumber = value;
            }
        }
        public CardType CardType
        {
            get { return _cardType; }
            set
            {
                _isModified |= (_cardType != value);
                _cardType = value;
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
        public string DevicePath
        {
            get { return _devicePath; }
            set
            {
                _isModified |= (_devicePath != value);
                _devicePath = value;
            }
        }
        public CardInputType InputType
        {
            get { return _inputType; }
            set
            {
                _isModified |= (_inputType != value);
                _inputType = value;
            }
        }
        public Guid? HybridUniqueKey
        {
            // Guid.Empty in the field means no key; the setter maps null back to Guid.Empty, so
            // assigning Guid.Empty and assigning null are the same edit.
            get { return (_hybridUniqueKey != Guid.Empty ? _hybridUniqueKey : (Guid?)null); }
            set
            {
                var hybridUniqueKey = (value.HasValue ? value.Value : Guid.Empty);
                _isModified |= (_hybridUniqueKey != hybridUniqueKey);
                _hybridUniqueKey = hybridUniqueKey;
            }
        }
        public int CamLimit
        {
            get { return _camLimit; }
            set
            {
                _isModified |= (_camLimit != value);
                _camLimit = value;
            }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isModified |= (_isEnabled != value);
                _isEnabled = value;
            }
        }
        public bool IsMdapiEnabled
        {
            get { return _isMdapiEnabled; }
            set
            {
                _isModified |= (_isMdapiEnabled != value);
                _isMdapiEnabled = value;
            }
        }
        public int LowOscillatorFrequency
        {
            get { return _lowOscillatorFrequency; }
            set
            {
                _isModified |= (_lowOscillatorFrequency != value);
                _lowOscillatorFrequency = value;
            }
        }
        public int HighOscillatorFrequency
        {
            get { return _highOscillatorFrequency; }
            set
            {
                _isModified |= (_highOscillatorFrequency != value);
                _highOscillatorFrequency = value;
            }
        }
        public int LnbSwitchFrequency
        {
            get { return _lnbSwitchFrequency; }
            set
            {
                _isModified |= (_lnbSwitchFrequency != value);
                _lnbSwitchFrequency = value;
            }
        }
        public Guid? LnbTypeKey
        {
            get { return (_lnbTypeKey != Guid.Empty ? _lnbTypeKey : (Guid?)null); }
            set
            {
                var lnbTypeKey = (value.HasValue ? value.Value : Guid.Empty);
                _isModified |= (_lnbTypeKey != lnbTypeKey);
                _lnbTypeKey = lnbTypeKey;
            }
        }
        /// <summary>
        /// An auto-property: replacing the list or adding and removing entries does not set
        /// _isModified; only the settings' own flags reach the card through the IsModified getter.
        /// </summary>
        [DataMember]
        public List<CardSetting> CardSettings { get; set; }

        public bool IsPresent
        {
            get { return _isPresent; }
            set
            {
                _isModified |= (_isPresent != value);
                _isPresent = value;
            }
        }

        /// <summary>
        /// Example: CardNumber 2 and Name "Tuner" give "#2 Tuner"; a null Name concatenates as
        /// empty, giving "#2 ".
        /// </summary>
        public string FullName { get { return "#" + this.CardNumber + " " + this.Name; } }
    }

    /// <summary>
    /// One name/value pair; the value is always held as a string and converted on each typed read.
    /// </summary>
    [DataContract]
    public class CardSetting
    {
        [DataMember]
        bool _isModified = false;
        [DataMember]
        string _name;
        [DataMember]
        string _value;

        public bool IsModified
        {
            get { return _isModified; }
            set
            {
                _isModified = value;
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
        public string Value
        {
            get { return _value; }
            set
            {
                _isModified |= (_value != value);
                _value = value;
            }
        }
        public bool BooleanValue
        {
            // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false for
            // null; any other text throws FormatException.
            get { return Convert.ToBoolean(_value); }
        }
        public int Int32Value
        {
            // Parses with the current culture and returns 0 for null; non-numeric or out-of-range
            // text throws.
            get { return Convert.ToInt32(_value); }
        }
        public decimal DecimalValue
        {
            // Invariant culture matches what SetValue writes: SetValue(1.5m) stores "1.5", which
            // reads back as 1.5 whatever the machine's culture.
            get { return Convert.ToDecimal(_value, CultureInfo.InvariantCulture); }
        }

        public void SetValue<T>(T value)
        {
            // Goes through the Value setter, so the setting is marked modified only when the
            // formatted text differs; for example, SetValue(true) stores "True".
            Value = Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
