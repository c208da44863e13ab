/*
 * Maps a row of the AtscTuning table through LINQ to SQL and exposes it under the tuning and
 * transponder interfaces it declares. Each mapped column setter does nothing when the value is
 * unchanged; otherwise it raises PropertyChanging with a shared unnamed argument, stores the
 * field, then raises PropertyChanged with the property name. The enum-typed Modulation and
 * InnerFecRate, and the MajorChannel and MinorChannel pair, read and write the integer properties
 * ModulationValue, InnerFecRateValue and ONID. The Service setter keeps the ServiceId key and the
 * Service reference in step, and Detach drops the event handlers before detaching that reference.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.BusinessEntities
{
    [Table]
    public class AtscTuning : LinqEntityBase, ITuningChangedOnScan, ITuning, IAtscTransponder, ITransponder, ICloneable, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One instance is shared by all tunings. Its property name is empty, so a PropertyChanging
        /// listener learns that this tuning is about to change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Guid _AtscTuningId;

        private Guid _ServiceId;

        private string _Name;

        private string _ProviderName;

        private bool _IsFreeToAir;

        private int? _LogicalChannelNumber;

        private int _ONID;

        private int _TSID;

        private int _SID;

        private int _Frequency;

        private int _PhysicalChannel;

        private int _Modulation;

        private int _SymbolRate;

        private int _InnerFecRate;

        private bool _GrabEpg;

        private bool _IncludeInEpg;

        private int _EpgPid;

        private int? _TextEncodingCodePage;

        /// <summary>
        /// Deferred holder of the related Service row. Once it holds a value, ServiceId must match
        /// that row's key, and the Service setter keeps the two in step.
        /// </summary>
        private EntityRef<Service> _Service;

        public AtscTuning()
        {
            // Starts with no loaded or assigned value, which lets ServiceId be set freely until
            // Service is loaded or assigned.
            this._Service = default(EntityRef<Service>);
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Enum view over ModulationValue, which is the property actually mapped to the Modulation
        /// column. Change events therefore carry the name ModulationValue, not Modulation.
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
        /// Enum view over InnerFecRateValue. The casts are unchecked, so an int with no matching
        /// FecCodeRate member still round-trips unchanged.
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
        /// Packs the channel pair into ONID, with major in the upper 16 bits and minor in the lower
        /// 16. For major 7 and minor 1, ONID becomes (7 &lt;&lt; 16) | 1 = 458753, and 458753
        /// &gt;&gt; 16 gives 7 back.
        /// </summary>
        public int MajorChannel
        {
            get
            {
                return this.ONID >> 16;
            }
            set
            {
                // Writes through the ONID setter, so listeners see an ONID change rather than a
                // MajorChannel one. The lower 16 bits are kept as they are.
                this.ONID = (this.ONID & 0xFFFF) | (value << 16);
            }
        }

        /// <summary>
        /// Returns the lower 16 bits of ONID, which lie in 0 to 65535. With ONID 458753 it returns
        /// 1.
        /// </summary>
        public int MinorChannel
        {
            get
            {
                return this.ONID & 0xFFFF;
            }
            set
            {
                // -65536 is the mask 0xFFFF0000, which keeps the major part. The value is ORed in
                // unmasked, so it is expected to lie in 0 to 65535.
                this.ONID = (this.ONID & -65536) | value;
            }
        }

        /// <summary>
        /// Has no Column attribute, so LINQ to SQL neither loads nor saves it; the value lives only
        /// on this object.
        /// </summary>
        public bool IsModifiedOnScan
        {
            get;
            set;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone keeps the same Service entity and the
        /// same PropertyChanging and PropertyChanged handler delegates as this tuning.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Detaches only when a PropertyChanging handler exists, as LINQ to SQL adds one for
        /// entities it tracks. Clearing the handlers first makes any second call on this object
        /// return at the guard. The Service reference is then rebuilt by the base helper, which
        /// detaches that Service too.
        /// </summary>
        public override void Detach()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging = null;
                PropertyChanged = null;

                _Service = Detach(_Service);
            }
        }

        /// <summary>
        /// Primary key. As with every column here, UpdateCheck.Never leaves it out of the
        /// optimistic concurrency check when LINQ to SQL updates the row.
        /// </summary>
        [Column(Storage = "_AtscTuningId", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)]
        public Guid AtscTuningId
        {
            get
            {
                return this._AtscTuningId;
            }
            set
            {
                if ((this._AtscTuningId != value))
                {
                    this.SendPropertyChanging();
                    this._AtscTuningId = value;
                    this.SendPropertyChanged("AtscTuningId");
                }
            }
        }

        [Column(Storage = "_ServiceId", DbType = "UniqueIdentifier NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public Guid ServiceId
        {
            get
            {
                return this._ServiceId;
            }
            set
            {
                if ((this._ServiceId != value))
                {
                    // Once the Service reference holds a value, the key may only change by
                    // assigning Service, which sets the key itself.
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

        [Column(Storage = "_Name", DbType = "NVarChar(100) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [Column(Storage = "_ProviderName", DbType = "NVarChar(100) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_IsFreeToAir", DbType = "Bit NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        /// <summary>
        /// Nullable column where null stores no number. The lifted != treats null compared with
        /// null as no change.
        /// </summary>
        [Column(Storage = "_LogicalChannelNumber", DbType = "Int", UpdateCheck = UpdateCheck.Never)]
        public int? LogicalChannelNumber
        {
            get
            {
                return this._LogicalChannelNumber;
            }
            set
            {
                if ((this._LogicalChannelNumber != value))
                {
                    this.SendPropertyChanging();
                    this._LogicalChannelNumber = value;
                    this.SendPropertyChanged("LogicalChannelNumber");
                }
            }
        }

        /// <summary>
        /// MajorChannel and MinorChannel both read and write this one field, so changing either of
        /// them raises events for ONID.
        /// </summary>
        [Column(Storage = "_ONID", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_TSID", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_SID", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_Frequency", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_PhysicalChannel", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int PhysicalChannel
        {
            get
            {
                return this._PhysicalChannel;
            }
            set
            {
                if ((this._PhysicalChannel != value))
                {
                    this.SendPropertyChanging();
                    this._PhysicalChannel = value;
                    this.SendPropertyChanged("PhysicalChannel");
                }
            }
        }

        /// <summary>
        /// Mapped to the column named Modulation; the enum property Modulation reads and writes
        /// through here.
        /// </summary>
        [Column(Name = "Modulation", Storage = "_Modulation", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_SymbolRate", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Name = "InnerFecRate", Storage = "_InnerFecRate", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_GrabEpg", DbType = "Bit NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_IncludeInEpg", DbType = "Bit NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_EpgPid", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [Column(Storage = "_TextEncodingCodePage", DbType = "Int", UpdateCheck = UpdateCheck.Never)]
        public int? TextEncodingCodePage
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
        /// DeleteOnNull makes LINQ to SQL delete this tuning when the Service reference is set to
        /// null and the changes are submitted.
        /// </summary>
        [Association(Name = "Service_AtscTuning", Storage = "_Service", ThisKey = "ServiceId", OtherKey = "ServiceId", IsForeignKey = true, DeleteOnNull = true)]
        public Service Service
        {
            get
            {
                return this._Service.Entity;
            }
            set
            {
                Service previousValue = this._Service.Entity;
                // Also runs when the holder reports no loaded or assigned value. In that case even
                // an assignment equal to the previous entity is recorded and the key is set.
                if (((previousValue != value)
                            || (this._Service.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Our side is cleared before the old Service's back-reference. If that
                        // Service's setter then calls back here with null, the condition is false
                        // and nothing repeats.
                        this._Service.Entity = null;
                        previousValue.AtscTuning = null;
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        // Points the new Service back at this tuning, then copies its key into the
                        // field directly, because the ServiceId setter would throw now that the
                        // reference holds a value.
                        value.AtscTuning = this;
                        this._ServiceId = value.ServiceId;
                    }
                    else
                    {
                        // With no Service, the key is reset to the Guid default.
                        this._ServiceId = default(Guid);
                    }
                    this.SendPropertyChanged("Service");
                }
            }
        }

        /// <summary>
        /// Raised before each stored change with the shared empty-name argument. It is a no-op when
        /// nobody has subscribed, which includes every tuning after Detach.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Allocates a new argument on each call, carrying the name of the property that changed.
        /// Like the changing event, it is skipped when there is no subscriber.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
