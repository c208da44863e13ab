/*
 * Maps one row of the DvbSTuning table to an object holding the satellite tuning parameters of one
 * service, including orbital position, polarisation, the DVB-S2 flag, pilot and roll-off, for use
 * with LINQ to SQL. Every mapped property ignores assignments of an equal value and otherwise
 * raises PropertyChanging before the write and PropertyChanged after it. The Service association
 * owns the ServiceId key and the service's reverse DvbSTuning reference, so once it is loaded or
 * assigned the raw key can no longer be edited. Five enum-typed properties cast to and from
 * integer columns, and Clone and Detach support copying and disconnecting an entity.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// The unnamed Table attribute maps the class to a table named after it. The class implements
    /// the tuning and satellite transponder interfaces, so the same object serves as both the
    /// stored row and the parameters those interfaces expose.
    /// </summary>
    [Table()]
    public class DvbSTuning : LinqEntityBase, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, ITuningChangedOnScan, ITuning, IDvbSTransponder, ITransponder, ICloneable
    {
        /// <summary>
        /// One instance is shared by all entities. PropertyChanging always carries an empty
        /// property name, so a listener learns that a change is coming but not which property, and
        /// no args are allocated per set.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        private System.Guid _DvbSTuningId;

        private System.Guid _ServiceId;

        /// <summary>
        /// Stored as a plain Int NOT NULL column; no range or sign convention is enforced in this
        /// class.
        /// </summary>
        private int _OrbitalPosition;

        private string _Name;

        private string _ProviderName;

        private bool _IsFreeToAir;

        /// <summary>
        /// Null means no logical channel number and maps to NULL in the nullable Int column.
        /// </summary>
        private System.Nullable<int> _LogicalChannelNumber;

        private int _ONID;

        private int _TSID;

        private int _SID;

        private int _Frequency;

        /// <summary>
        /// Raw integer behind the SignalPolarisation enum, exposed as SignalPolarisationValue and
        /// through the typed property.
        /// </summary>
        private int _SignalPolarisation;

        private int _Modulation;

        private int _SymbolRate;

        private int _InnerFecRate;

        private bool _IsDvbS2;

        /// <summary>
        /// Raw integer behind the Pilot enum; the typed Pilot property casts to and from it.
        /// </summary>
        private int _Pilot;

        /// <summary>
        /// Raw integer behind the RollOff enum; the typed RollOff property casts to and from it.
        /// </summary>
        private int _RollOff;

        private bool _GrabEpg;

        private bool _IncludeInEpg;

        private int _EpgPid;

        /// <summary>
        /// Null is written as NULL; this class picks no default code page.
        /// </summary>
        private System.Nullable<int> _TextEncodingCodePage;

        /// <summary>
        /// Reference to the owning Service. Whether it is loaded or assigned decides if the
        /// ServiceId setter throws and if the Service setter runs for an unchanged value.
        /// </summary>
        private EntityRef<Service> _Service;

        /// <summary>
        /// A new entity starts with no Service loaded or assigned, so ServiceId may be set directly
        /// until Service is assigned.
        /// </summary>
        public DvbSTuning()
        {
            _Service = default(EntityRef<Service>);
        }

        /// <summary>
        /// Primary key. With UpdateCheck.Never here and on every other column, none of them is
        /// compared during the optimistic-concurrency check when an update is submitted.
        /// </summary>
        [Column(Storage="_DvbSTuningId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public System.Guid DvbSTuningId
        {
            get
            {
                return this._DvbSTuningId;
            }
            set
            {
                // An unchanged value returns at once, raising no events and recording no change.
                if ((this._DvbSTuningId != value))
                {
                    // Called before the field changes, so a listener can still capture the old
                    // value.
                    this.SendPropertyChanging();
                    this._DvbSTuningId = value;
                    this.SendPropertyChanged("DvbSTuningId");
                }
            }
        }

        [Column(Storage="_ServiceId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public System.Guid ServiceId
        {
            get
            {
                return this._ServiceId;
            }
            set
            {
                if ((this._ServiceId != value))
                {
                    // After Service is loaded or assigned, a different raw key throws
                    // ForeignKeyReferenceAlreadyHasValueException, so the key and the reference
                    // cannot disagree; change Service instead. Writing the current key again
                    // passes, because the equality test comes first.
                    if (this._Service.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ServiceId = value;
                    this.SendPropertyChanged("ServiceId");
                }
            }
        }

        [Column(Storage="_OrbitalPosition", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int OrbitalPosition
        {
            get
            {
                return this._OrbitalPosition;
            }
            set
            {
                if ((this._OrbitalPosition != value))
                {
                    this.SendPropertyChanging();
                    this._OrbitalPosition = value;
                    this.SendPropertyChanged("OrbitalPosition");
                }
            }
        }

        /// <summary>
        /// Mapped as non-null NVarChar(100), but the setter checks neither for null nor for length.
        /// </summary>
        [Column(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // String inequality compares characters, so an equal string held in another
                // instance is a no-op.
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [Column(Storage="_ProviderName", DbType="NVarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string ProviderName
        {
            get
            {
                return this._ProviderName;
            }
            set
            {
                if ((this._ProviderName != value))
                {
                    this.SendPropertyChanging();
                    this._ProviderName = value;
                    this.SendPropertyChanged("ProviderName");
                }
            }
        }

        [Column(Storage="_IsFreeToAir", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public bool IsFreeToAir
        {
            get
            {
                return this._IsFreeToAir;
            }
            set
            {
                if ((this._IsFreeToAir != value))
                {
                    this.SendPropertyChanging();
                    this._IsFreeToAir = value;
                    this.SendPropertyChanged("IsFreeToAir");
                }
            }
        }

        [Column(Storage="_LogicalChannelNumber", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> LogicalChannelNumber
        {
            get
            {
                return this._LogicalChannelNumber;
            }
            set
            {
                // Lifted inequality counts two nulls as equal and null against a number as
                // different, so moving between null and a number always notifies.
                if ((this._LogicalChannelNumber != value))
                {
                    this.SendPropertyChanging();
                    this._LogicalChannelNumber = value;
                    this.SendPropertyChanged("LogicalChannelNumber");
                }
            }
        }

        [Column(Storage="_ONID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int ONID
        {
            get
            {
                return this._ONID;
            }
            set
            {
                if ((this._ONID != value))
                {
                    this.SendPropertyChanging();
                    this._ONID = value;
                    this.SendPropertyChanged("ONID");
                }
            }
        }

        [Column(Storage="_TSID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int TSID
        {
            get
            {
                return this._TSID;
            }
            set
            {
                if ((this._TSID != value))
                {
                    this.SendPropertyChanging();
                    this._TSID = value;
                    this.SendPropertyChanged("TSID");
                }
            }
        }

        [Column(Storage="_SID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int SID
        {
            get
            {
                return this._SID;
            }
            set
            {
                if ((this._SID != value))
                {
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                }
            }
        }

        [Column(Storage="_Frequency", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int Frequency
        {
            get
            {
                return this._Frequency;
            }
            set
            {
                if ((this._Frequency != value))
                {
                    this.SendPropertyChanging();
                    this._Frequency = value;
                    this.SendPropertyChanged("Frequency");
                }
            }
        }

        /// <summary>
        /// The database column SignalPolarisation is mapped onto this int property, which leaves
        /// the name SignalPolarisation for the enum wrapper. Events from either path report
        /// SignalPolarisationValue.
        /// </summary>
        [Column(Name="SignalPolarisation", Storage="_SignalPolarisation", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int SignalPolarisationValue
        {
            get
            {
                return this._SignalPolarisation;
            }
            set
            {
                if ((this._SignalPolarisation != value))
                {
                    this.SendPropertyChanging();
                    this._SignalPolarisation = value;
                    this.SendPropertyChanged("SignalPolarisationValue");
                }
            }
        }

        /// <summary>
        /// The database column Modulation is mapped here, and the typed Modulation property reads
        /// and writes through it.
        /// </summary>
        [Column(Name="Modulation", Storage="_Modulation", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int ModulationValue
        {
            get
            {
                return this._Modulation;
            }
            set
            {
                if ((this._Modulation != value))
                {
                    this.SendPropertyChanging();
                    this._Modulation = value;
                    this.SendPropertyChanged("ModulationValue");
                }
            }
        }

        [Column(Storage="_SymbolRate", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int SymbolRate
        {
            get
            {
                return this._SymbolRate;
            }
            set
            {
                if ((this._SymbolRate != value))
                {
                    this.SendPropertyChanging();
                    this._SymbolRate = value;
                    this.SendPropertyChanged("SymbolRate");
                }
            }
        }

        /// <summary>
        /// The database column InnerFecRate is mapped here, and the typed InnerFecRate property
        /// reads and writes through it.
        /// </summary>
        [Column(Name="InnerFecRate", Storage="_InnerFecRate", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int InnerFecRateValue
        {
            get
            {
                return this._InnerFecRate;
            }
            set
            {
                if ((this._InnerFecRate != value))
                {
                    this.SendPropertyChanging();
                    this._InnerFecRate = value;
                    this.SendPropertyChanged("InnerFecRateValue");
                }
            }
        }

        /// <summary>
        /// Stored as its own Bit column; nothing in this class ties it to the pilot or roll-off
        /// values.
        /// </summary>
        [Column(Storage="_IsDvbS2", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public bool IsDvbS2
        {
            get
            {
                return this._IsDvbS2;
            }
            set
            {
                if ((this._IsDvbS2 != value))
                {
                    this.SendPropertyChanging();
                    this._IsDvbS2 = value;
                    this.SendPropertyChanged("IsDvbS2");
                }
            }
        }

        /// <summary>
        /// The database column Pilot is mapped here; change events report PilotValue.
        /// </summary>
        [Column(Name="Pilot", Storage="_Pilot", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int PilotValue
        {
            get
            {
                return this._Pilot;
            }
            set
            {
                if ((this._Pilot != value))
                {
                    this.SendPropertyChanging();
                    this._Pilot = value;
                    this.SendPropertyChanged("PilotValue");
                }
            }
        }

        /// <summary>
        /// The database column RollOff is mapped here; change events report RollOffValue.
        /// </summary>
        [Column(Name="RollOff", Storage="_RollOff", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int RollOffValue
        {
            get
            {
                return this._RollOff;
            }
            set
            {
                if ((this._RollOff != value))
                {
                    this.SendPropertyChanging();
                    this._RollOff = value;
                    this.SendPropertyChanged("RollOffValue");
                }
            }
        }

        [Column(Storage="_GrabEpg", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public bool GrabEpg
        {
            get
            {
                return this._GrabEpg;
            }
            set
            {
                if ((this._GrabEpg != value))
                {
                    this.SendPropertyChanging();
                    this._GrabEpg = value;
                    this.SendPropertyChanged("GrabEpg");
                }
            }
        }

        [Column(Storage="_IncludeInEpg", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public bool IncludeInEpg
        {
            get
            {
                return this._IncludeInEpg;
            }
            set
            {
                if ((this._IncludeInEpg != value))
                {
                    this.SendPropertyChanging();
                    this._IncludeInEpg = value;
                    this.SendPropertyChanged("IncludeInEpg");
                }
            }
        }

        [Column(Storage="_EpgPid", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int EpgPid
        {
            get
            {
                return this._EpgPid;
            }
            set
            {
                if ((this._EpgPid != value))
                {
                    this.SendPropertyChanging();
                    this._EpgPid = value;
                    this.SendPropertyChanged("EpgPid");
                }
            }
        }

        [Column(Storage="_TextEncodingCodePage", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> TextEncodingCodePage
        {
            get
            {
                return this._TextEncodingCodePage;
            }
            set
            {
                if ((this._TextEncodingCodePage != value))
                {
                    this.SendPropertyChanging();
                    this._TextEncodingCodePage = value;
                    this.SendPropertyChanged("TextEncodingCodePage");
                }
            }
        }

        /// <summary>
        /// Foreign-key side of the link, joined on ServiceId. With DeleteOnNull, assigning null
        /// marks this row for deletion at the next submit.
        /// </summary>
        [Association(Name="Service_DvbSTuning", Storage="_Service", ThisKey="ServiceId", OtherKey="ServiceId", IsForeignKey=true, DeleteOnNull=true)]
        public Service Service
        {
            get
            {
                return this._Service.Entity;
            }
            set
            {
                Service previousValue = this._Service.Entity;
                // The body also runs for an unchanged value when the reference was never loaded or
                // assigned. Setting null on a fresh entity therefore fires both events and sets
                // the key to Guid.Empty.
                if (((previousValue != value) 
                            || (this._Service.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // This side is cleared first, so while the old service's DvbSTuning is
                        // being set to null, this entity already points nowhere.
                        this._Service.Entity = null;
                        previousValue.DvbSTuning = null;
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        // Sets the reverse link, then copies the key: a Service with ServiceId G
                        // leaves this ServiceId equal to G. The field is written directly because
                        // the ServiceId setter would throw now that a reference is assigned.
                        value.DvbSTuning = this;
                        this._ServiceId = value.ServiceId;
                    }
                    else
                    {
                        // Clearing the service resets the key to Guid.Empty.
                        this._ServiceId = default(System.Guid);
                    }
                    this.SendPropertyChanged("Service");
                }
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires only when a handler is attached; without one, the setters still change their
        /// fields.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args on each call with the name passed by the setter, for example PilotValue
        /// when Pilot is set.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Not mapped. Reads cast the stored integer, and an integer with no named member casts
        /// without error. Writes go through SignalPolarisationValue, so they get its equality guard
        /// and events.
        /// </summary>
        public SignalPolarisation SignalPolarisation
        {
            get
            {
                return (SignalPolarisation)this.SignalPolarisationValue;
            }
            set
            {
                this.SignalPolarisationValue = (int)value;
            }
        }

        /// <summary>
        /// Typed view over ModulationValue, with the same cast and event behaviour as
        /// SignalPolarisation.
        /// </summary>
        public Modulation Modulation
        {
            get
            {
                return (Modulation)this.ModulationValue;
            }
            set
            {
                this.ModulationValue = (int)value;
            }
        }

        /// <summary>
        /// Typed view over InnerFecRateValue; events name InnerFecRateValue.
        /// </summary>
        public FecCodeRate InnerFecRate
        {
            get
            {
                return (FecCodeRate)this.InnerFecRateValue;
            }
            set
            {
                this.InnerFecRateValue = (int)value;
            }
        }

        /// <summary>
        /// Typed view over PilotValue. Setting the enum member already stored raises nothing,
        /// because the int setter compares first.
        /// </summary>
        public Pilot Pilot
        {
            get
            {
                return (Pilot)this.PilotValue;
            }
            set
            {
                this.PilotValue = (int)value;
            }
        }

        /// <summary>
        /// Typed view over RollOffValue, following the same pattern as the other enum wrappers.
        /// </summary>
        public RollOff RollOff
        {
            get
            {
                return (RollOff)this.RollOffValue;
            }
            set
            {
                this.RollOffValue = (int)value;
            }
        }

        /// <summary>
        /// Has no column, so it is never persisted: rows read from the database start with false,
        /// and Clone copies the current value.
        /// </summary>
        public bool IsModifiedOnScan { get; set; }

        /// <summary>
        /// Shallow copy. The clone keeps the same DvbSTuningId, refers to the same Service through
        /// the copied reference field, and shares the handler delegates subscribed to both events.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Acts only when a PropertyChanging handler is attached. Then both events drop all
        /// subscribers, and the Service reference is replaced with the result of
        /// LinqEntityBase.Detach.
        /// </summary>
        public override void Detach()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging = null;
                this.PropertyChanged = null;
                _Service = LinqEntityBase.Detach(_Service);
            }
        }
    }
}
