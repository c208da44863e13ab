/*
 * Maps one service row keyed by a Guid, with its scalar columns and its links to per-standard
 * tuning rows, card-service rows and a channel link, all joined on ServiceId. Scalar setters raise
 * PropertyChanging before storing a differing value and PropertyChanged after it. Single-valued
 * association setters also keep the other side's Service reference in step. The card-service set
 * does the same through attach and detach callbacks. Typed wrappers convert the stored ints to
 * enums, GetTuning picks the tuning row for a card type, and Detach clears event subscribers and
 * rebuilds the association fields through the base class helpers.
 */
using System;
using BelveNo.Recorder.Entities;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.ComponentModel;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// With no Name given, the mapped table takes the class name.
    /// </summary>
    [Table]
    public class Service
        : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
    {
        private Guid _ServiceId;
        private int _ServiceTypeValue;
        private string _DisplayName;
        private int? _LogicalChannelNumber;
        private bool _Visible;
        private DateTime _LastScanUpdateTime;
        private int _TuningFlags;
        private int _Sequence;
        /// <summary>
        /// Each tuning association holds at most one row, as the IsUnique mappings below declare.
        /// </summary>
        private EntityRef<AtscTuning> _AtscTunings;

        private EntitySet<CardService> _CardServices;

        private EntityRef<ServiceChannelLink> _ServiceChannelLink;

        private EntityRef<DvbCTuning> _DvbCTunings;

        private EntityRef<DvbSTuning> _DvbSTunings;

        private EntityRef<DvbTTuning> _DvbTTunings;

        public Service()
        {
            _AtscTunings = default(EntityRef<AtscTuning>);
            // The callbacks run whenever a CardService is added to or removed from the set, so
            // each card service's Service property follows set membership.
            _CardServices = new EntitySet<CardService>(new Action<CardService>(this.attach_CardServices), new Action<CardService>(this.detach_CardServices));
            _ServiceChannelLink = default(EntityRef<ServiceChannelLink>);
            _DvbCTunings = default(EntityRef<DvbCTuning>);
            _DvbSTunings = default(EntityRef<DvbSTuning>);
            _DvbTTunings = default(EntityRef<DvbTTuning>);
        }

        [Column(Storage = "_ServiceId", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)]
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
                    this.SendPropertyChanging();
                    this._ServiceId = value;
                    this.SendPropertyChanged("ServiceId");
                }
            }
        }

        /// <summary>
        /// The column is named ServiceType but is stored as a raw int here; the ServiceType
        /// property below gives the enum view.
        /// </summary>
        [Column(Name = "ServiceType", Storage = "_ServiceTypeValue", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int ServiceTypeValue
        {
            get
            {
                return this._ServiceTypeValue;
            }
            set
            {
                if ((this._ServiceTypeValue != value))
                {
                    this.SendPropertyChanging();
                    this._ServiceTypeValue = value;
                    this.SendPropertyChanged("ServiceTypeValue");
                }
            }
        }

        [Column(Storage = "_DisplayName", DbType = "NVarChar(120) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                if ((this._DisplayName != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayName = value;
                    this.SendPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Nullable, so a service may have no logical channel number; the != comparison treats null
        /// to null as equal and raises no events.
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

        [Column(Storage = "_Visible", DbType = "Bit NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public bool Visible
        {
            get
            {
                return this._Visible;
            }
            set
            {
                if ((this._Visible != value))
                {
                    this.SendPropertyChanging();
                    this._Visible = value;
                    this.SendPropertyChanged("Visible");
                }
            }
        }

        [Column(Storage = "_LastScanUpdateTime", DbType = "DateTime NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public DateTime LastScanUpdateTime
        {
            get
            {
                return this._LastScanUpdateTime;
            }
            set
            {
                if ((this._LastScanUpdateTime != value))
                {
                    this.SendPropertyChanging();
                    this._LastScanUpdateTime = value;
                    this.SendPropertyChanged("LastScanUpdateTime");
                }
            }
        }

        /// <summary>
        /// Stored as a plain int; use the TuningFlags property below to read or write it as the
        /// enum.
        /// </summary>
        [Column(Name = "TuningFlags", Storage = "_TuningFlags", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int TuningFlagsValue
        {
            get
            {
                return this._TuningFlags;
            }
            set
            {
                if ((this._TuningFlags != value))
                {
                    this.SendPropertyChanging();
                    this._TuningFlags = value;
                    this.SendPropertyChanged("TuningFlagsValue");
                }
            }
        }

        [Column(Storage = "_Sequence", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Sequence
        {
            get
            {
                return this._Sequence;
            }
            set
            {
                if ((this._Sequence != value))
                {
                    this.SendPropertyChanging();
                    this._Sequence = value;
                    this.SendPropertyChanged("Sequence");
                }
            }
        }

        /// <summary>
        /// A one-to-one link where the tuning row carries the ServiceId; IsForeignKey = false marks
        /// this as the parent side.
        /// </summary>
        [Association(Name = "Service_AtscTuning", Storage = "_AtscTunings", ThisKey = "ServiceId", OtherKey = "ServiceId", IsUnique = true, IsForeignKey = false)]
        public AtscTuning AtscTuning
        {
            get
            {
                return this._AtscTunings.Entity;
            }
            set
            {
                AtscTuning previousValue = this._AtscTunings.Entity;
                // Runs even for an identical value when nothing has been loaded or assigned yet.
                // Setting null on a fresh Service therefore still marks the reference as assigned
                // and raises both events.
                if (((previousValue != value)
                            || (this._AtscTunings.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    // The old tuning is unhooked first: this side's reference is cleared, then the
                    // old row's Service is set to null.
                    if ((previousValue != null))
                    {
                        this._AtscTunings.Entity = null;
                        previousValue.Service = null;
                    }
                    // After this the new tuning's Service is pointed back here, so both directions
                    // agree; for null only the local reference is cleared.
                    this._AtscTunings.Entity = value;
                    if ((value != null))
                    {
                        value.Service = this;
                    }
                    this.SendPropertyChanged("AtscTuning");
                }
            }
        }

        /// <summary>
        /// Many card services can share one ServiceId, unlike the single-valued tuning links.
        /// </summary>
        [Association(Name = "Service_CardService", Storage = "_CardServices", ThisKey = "ServiceId", OtherKey = "ServiceId")]
        public EntitySet<CardService> CardServices
        {
            get
            {
                return this._CardServices;
            }
            set
            {
                // Assign replaces the set's contents instead of the field, so the attach and
                // detach callbacks wired in the constructor stay in force for each added or
                // removed item.
                this._CardServices.Assign(value);
            }
        }

        /// <summary>
        /// Same one-to-one pattern as the tuning links: the channel link row carries the ServiceId
        /// and its Service is kept pointing here.
        /// </summary>
        [Association(Name = "Service_ServiceChannelLink", Storage = "_ServiceChannelLink", ThisKey = "ServiceId", OtherKey = "ServiceId", IsUnique = true, IsForeignKey = false)]
        public ServiceChannelLink ServiceChannelLink
        {
            get
            {
                return this._ServiceChannelLink.Entity;
            }
            set
            {
                ServiceChannelLink previousValue = this._ServiceChannelLink.Entity;
                if (((previousValue != value)
                            || (this._ServiceChannelLink.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._ServiceChannelLink.Entity = null;
                        previousValue.Service = null;
                    }
                    this._ServiceChannelLink.Entity = value;
                    if ((value != null))
                    {
                        value.Service = this;
                    }
                    this.SendPropertyChanged("ServiceChannelLink");
                }
            }
        }

        /// <summary>
        /// DVB-C tuning row; the setter follows the same unhook, store, rehook order as AtscTuning.
        /// </summary>
        [Association(Name = "Service_DvbCTuning", Storage = "_DvbCTunings", ThisKey = "ServiceId", OtherKey = "ServiceId", IsUnique = true, IsForeignKey = false)]
        public DvbCTuning DvbCTuning
        {
            get
            {
                return this._DvbCTunings.Entity;
            }
            set
            {
                DvbCTuning previousValue = this._DvbCTunings.Entity;
                if (((previousValue != value)
                            || (this._DvbCTunings.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._DvbCTunings.Entity = null;
                        previousValue.Service = null;
                    }
                    this._DvbCTunings.Entity = value;
                    if ((value != null))
                    {
                        value.Service = this;
                    }
                    this.SendPropertyChanged("DvbCTuning");
                }
            }
        }

        /// <summary>
        /// DVB-S tuning row, with the same bidirectional setter logic.
        /// </summary>
        [Association(Name = "Service_DvbSTuning", Storage = "_DvbSTunings", ThisKey = "ServiceId", OtherKey = "ServiceId", IsUnique = true, IsForeignKey = false)]
        public DvbSTuning DvbSTuning
        {
            get
            {
                return this._DvbSTunings.Entity;
            }
            set
            {
                DvbSTuning previousValue = this._DvbSTunings.Entity;
                if (((previousValue != value)
                            || (this._DvbSTunings.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._DvbSTunings.Entity = null;
                        previousValue.Service = null;
                    }
                    this._DvbSTunings.Entity = value;
                    if ((value != null))
                    {
                        value.Service = this;
                    }
                    this.SendPropertyChanged("DvbSTuning");
                }
            }
        }

        /// <summary>
        /// DVB-T tuning row, with the same bidirectional setter logic.
        /// </summary>
        [Association(Name = "Service_DvbTTuning", Storage = "_DvbTTunings", ThisKey = "ServiceId", OtherKey = "ServiceId", IsUnique = true, IsForeignKey = false)]
        public DvbTTuning DvbTTuning
        {
            get
            {
                return this._DvbTTunings.Entity;
            }
            set
            {
                DvbTTuning previousValue = this._DvbTTunings.Entity;
                if (((previousValue != value)
                            || (this._DvbTTunings.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._DvbTTunings.Entity = null;
                        previousValue.Service = null;
                    }
                    this._DvbTTunings.Entity = value;
                    if ((value != null))
                    {
                        value.Service = this;
                    }
                    this.SendPropertyChanged("DvbTTuning");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before every field or association change, including card-service attach and
        /// detach, always with the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called only after a value has actually been stored, carrying the specific property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs when a card service joins CardServices; PropertyChanging is raised first so a
        /// listener sees this entity as about to change.
        /// </summary>
        private void attach_CardServices(CardService entity)
        {
            this.SendPropertyChanging();
            entity.Service = this;
        }

        /// <summary>
        /// Runs on removal from the set and sets the card service's Service to null.
        /// </summary>
        private void detach_CardServices(CardService entity)
        {
            this.SendPropertyChanging();
            entity.Service = null;
        }

        #region Linq-2-SQL-ext

        /// <summary>
        /// Plain casts with no range check: an int with no matching ServiceType member still
        /// becomes an enum value, and any enum value is stored as its int.
        /// </summary>
        public ServiceType ServiceType
        {
            get { return (ServiceType)this.ServiceTypeValue; }
            set { this.ServiceTypeValue = (int)value; }
        }

        /// <summary>
        /// Writing through this wrapper raises change events named TuningFlagsValue, not
        /// TuningFlags.
        /// </summary>
        public TuningFlags TuningFlags
        {
            get { return (TuningFlags)this.TuningFlagsValue; }
            set { this.TuningFlagsValue = (int)value; }
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Picks the tuning row that matches the card type. For CardType.DvbS it returns
        /// DvbSTuning, which is itself null if no DVB-S row is linked.
        /// </summary>
        public ITuning GetTuning(CardType cardType)
        {
            switch (cardType)
            {
                case CardType.DvbC:
                    return this.DvbCTuning;
                case CardType.DvbS:
                    return this.DvbSTuning;
                case CardType.DvbT:
                    return this.DvbTTuning;
                case CardType.Atsc:
                    return this.AtscTuning;
            }
            // Any card type not listed above yields null, as does a matched type with no linked
            // row.
            return null;
        } 

        #endregion

        /// <summary>
        /// Strips event subscribers and replaces each association field with the value returned by
        /// the base class Detach helpers.
        /// </summary>
        public override void Detach()
        {
            // Serves as the guard: once the handlers are set to null here, a later call finds
            // PropertyChanging null and does nothing. A Service that never had a PropertyChanging
            // subscriber is skipped entirely.
            if (PropertyChanging != null)
            {
                this.PropertyChanging = null;
                this.PropertyChanged = null;
                // The same attach and detach callbacks are passed again, so the rebuilt set keeps
                // each card service's Service in step with membership.
                _CardServices = Detach<CardService>(_CardServices, new Action<CardService>(this.attach_CardServices), new Action<CardService>(this.detach_CardServices));
                _AtscTunings = Detach<AtscTuning>(_AtscTunings);
                _DvbCTunings = Detach<DvbCTuning>(_DvbCTunings);
                _DvbSTunings = Detach<DvbSTuning>(_DvbSTunings);
                _DvbTTunings = Detach<DvbTTuning>(_DvbTTunings);
                _ServiceChannelLink = Detach<ServiceChannelLink>(_ServiceChannelLink);
            }
        }
        /// <summary>
        /// Shared by every Service instance, created once for all PropertyChanging events.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
