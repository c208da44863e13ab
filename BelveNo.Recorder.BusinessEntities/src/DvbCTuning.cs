/*
 * Maps one row of the DvbCTuning table to an object holding the cable tuning parameters of one
 * service, for use with LINQ to SQL. Each column property raises PropertyChanging before a real
 * change and PropertyChanged after it, and ignores assignments of an equal value. The Service
 * association keeps the ServiceId foreign key and the service's reverse DvbCTuning reference in
 * step, and it forbids editing ServiceId directly once the reference is set. Enum-typed properties
 * wrap the integer columns, and Clone and Detach support copying and disconnecting an entity.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// Table() without a name maps the class to a table named after it. The class implements the
    /// tuning and cable transponder interfaces, so the same object carries both the stored row and
    /// the parameters those interfaces expose.
    /// </summary>
    [Table()]
    public class DvbCTuning : LinqEntityBase, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, ITuningChangedOnScan, ITuning, IDvbCTransponder, ITransponder, ICloneable
    {
        /// <summary>
        /// One instance is shared by every entity. PropertyChanging is always raised with this
        /// empty property name, so listeners learn that something will change but not what, and no
        /// new args object is built on each set.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        private System.Guid _DvbCTuningId;

        private System.Guid _ServiceId;

        private string _Name;

        private string _ProviderName;

        private bool _IsFreeToAir;

        /// <summary>
        /// Null means no logical channel number and is stored as NULL in the nullable Int column.
        /// </summary>
        private System.Nullable<int> _LogicalChannelNumber;

        private int _ONID;

        private int _TSID;

        private int _SID;

        private int _Frequency;

        /// <summary>
        /// Raw integer behind the Modulation enum; it is read and written through ModulationValue
        /// or the typed Modulation property.
        /// </summary>
        private int _Modulation;

        private int _SymbolRate;

        private int _InnerFecRate;

        private int _OuterFecRate;

        private bool _GrabEpg;

        private bool _IncludeInEpg;

        private int _EpgPid;

        /// <summary>
        /// Null is stored as NULL; no default code page is chosen here.
        /// </summary>
        private System.Nullable<int> _TextEncodingCodePage;

        /// <summary>
        /// Link to the owning Service. Its loaded-or-assigned state decides whether ServiceId may
        /// still be edited directly, and the Service setter checks it too.
        /// </summary>
        private EntityRef<Service> _Service;

        /// <summary>
        /// Starts the entity with no Service loaded or assigned, so ServiceId can be set freely
        /// until Service is assigned.
        /// </summary>
        public DvbCTuning()
        {
            _Service = default(EntityRef<Service>);
        }

        /// <summary>
        /// Primary key. UpdateCheck.Never on this and every other column keeps them out of the
        /// optimistic-concurrency check, so an update is not refused because another writer changed
        /// those columns.
        /// </summary>
        [Column(Storage="_DvbCTuningId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public System.Guid DvbCTuningId
        {
            get
            {
                return this._DvbCTuningId;
            }
            set
            {
                // An equal value returns early, so a no-op assignment raises no events and is not
                // seen as a change.
                if ((this._DvbCTuningId != value))
                {
                    // Raised before the write, so a change tracker listening to PropertyChanging
                    // can still read the old value.
                    this.SendPropertyChanging();
                    this._DvbCTuningId = value;
                    this.SendPropertyChanged("DvbCTuningId");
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
                    // Once Service has been loaded or assigned, the key belongs to the
                    // association, and changing the raw key throws
                    // ForeignKeyReferenceAlreadyHasValueException; reassign Service instead.
                    // Setting the same key value again does not throw, because the equality check
                    // comes first.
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

        /// <summary>
        /// Mapped as non-null NVarChar(100); the setter itself neither rejects null nor limits the
        /// length.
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
                // String inequality compares contents, so assigning an equal string held in a
                // different instance raises no events.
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
                // Lifted inequality treats two nulls as equal and null versus any number as
                // different, so clearing a set number still raises both events.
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
        /// The column name Modulation is mapped onto ModulationValue, which leaves the name
        /// Modulation free for the enum wrapper further down. Change events report ModulationValue.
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
        /// Stored in the InnerFecRate column; the typed InnerFecRate property reads and writes
        /// through here.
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
        /// Stored in the OuterFecRate column; the typed OuterFecRate property reads and writes
        /// through here.
        /// </summary>
        [Column(Name="OuterFecRate", Storage="_OuterFecRate", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int OuterFecRateValue
        {
            get
            {
                return this._OuterFecRate;
            }
            set
            {
                if ((this._OuterFecRate != value))
                {
                    this.SendPropertyChanging();
                    this._OuterFecRate = value;
                    this.SendPropertyChanged("OuterFecRateValue");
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
        /// Foreign-key side of the link, joined on ServiceId. Because DeleteOnNull is set, setting
        /// Service to null marks this row for deletion when the DataContext submits changes.
        /// </summary>
        [Association(Name="Service_DvbCTuning", Storage="_Service", ThisKey="ServiceId", OtherKey="ServiceId", IsForeignKey=true, DeleteOnNull=true)]
        public Service Service
        {
            get
            {
                return this._Service.Entity;
            }
            set
            {
                Service previousValue = this._Service.Entity;
                // The body also runs when the value is unchanged, as long as the reference was
                // never loaded or assigned. Assigning null to a fresh entity therefore still fires
                // events and sets ServiceId to Guid.Empty.
                if (((previousValue != value) 
                            || (this._Service.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // This side is cleared before the old service's DvbCTuning is set to null,
                        // so while that assignment runs this entity no longer points at the old
                        // service.
                        this._Service.Entity = null;
                        previousValue.DvbCTuning = null;
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        // Sets the reverse reference, then copies the key: assigning a Service
                        // whose ServiceId is G leaves ServiceId equal to G. The field is written
                        // directly because the ServiceId setter would now throw, and no separate
                        // ServiceId event is raised.
                        value.DvbCTuning = this;
                        this._ServiceId = value.ServiceId;
                    }
                    else
                    {
                        // A null service resets the key to Guid.Empty.
                        this._ServiceId = default(System.Guid);
                    }
                    this.SendPropertyChanged("Service");
                }
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. With no subscriber, setters still
        /// update their fields without notifying anyone.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Builds new args for each call, carrying the name the setter passes, for example
        /// ModulationValue rather than Modulation.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Not mapped to a column. Reads and writes go through ModulationValue, so they get the
        /// same equality guard and events. Any stored integer casts without error, even one that
        /// matches no named Modulation member.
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
        /// Typed view over InnerFecRateValue; a set passes through that setter, so events name
        /// InnerFecRateValue.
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
        /// Typed view over OuterFecRateValue, with the same cast behaviour as the other enum
        /// wrappers.
        /// </summary>
        public FecCodeRate OuterFecRate
        {
            get
            {
                return (FecCodeRate)this.OuterFecRateValue;
            }
            set
            {
                this.OuterFecRateValue = (int)value;
            }
        }

        /// <summary>
        /// Not mapped, so it is never stored: a row loaded from the database starts with false, and
        /// a clone copies the current value.
        /// </summary>
        public bool IsModifiedOnScan { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone holds the same DvbCTuningId, refers to
        /// the same Service through the copied reference field, and has the same handler delegates
        /// attached to both events.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Does its work only when a PropertyChanging handler is attached. In that case both events
        /// lose all their subscribers, and the Service reference is replaced by what
        /// LinqEntityBase.Detach returns for it.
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
