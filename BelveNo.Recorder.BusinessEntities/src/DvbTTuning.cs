using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// A DVB-T tuning of a service, one-to-one with its Service, in the style of DvbCTuning.
    /// </summary>
    [Table()]
    public class DvbTTuning : LinqEntityBase, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, ITuningChangedOnScan, ITuning, IDvbTTransponder, ITransponder, ICloneable
    {
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        private System.Guid _DvbTTuningId;

        private System.Guid _ServiceId;

        private string _Name;

        private string _ProviderName;

        private bool _IsFreeToAir;

        private System.Nullable<int> _LogicalChannelNumber;

        private int _ONID;

        private int _TSID;

        private int _SID;

        private int _Frequency;

        private int _Modulation;

        private int _InnerFecRate;

        private int _Bandwidth;

        private int _LPInnerFecRate;

        private int _GuardInterval;

        private int _TransmissionMode;

        private int _HierarchyAlpha;

        private bool _GrabEpg;

        private bool _IncludeInEpg;

        private int _EpgPid;

        private System.Nullable<int> _TextEncodingCodePage;

        private EntityRef<Service> _Service;

        public DvbTTuning()
        {
            _Service = default(EntityRef<Service>);
        }
        [Column(Storage="_DvbTTuningId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public System.Guid DvbTTuningId
        {
            get
            {
                return this._DvbTTuningId;
            }
            set
            {
                if ((this._DvbTTuningId != value))
                {
                    this.SendPropertyChanging();
                    this._DvbTTuningId = value;
                    this.SendPropertyChanged("DvbTTuningId");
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
        [Column(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
        [Column(Storage="_Bandwidth", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int Bandwidth
        {
            get
            {
                return this._Bandwidth;
            }
            set
            {
                if ((this._Bandwidth != value))
                {
                    this.SendPropertyChanging();
                    this._Bandwidth = value;
                    this.SendPropertyChanged("Bandwidth");
                }
            }
        }

        [Column(Name="LPInnerFecRate", Storage="_LPInnerFecRate", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int LPInnerFecRateValue
        {
            get
            {
                return this._LPInnerFecRate;
            }
            set
            {
                if ((this._LPInnerFecRate != value))
                {
                    this.SendPropertyChanging();
                    this._LPInnerFecRate = value;
                    this.SendPropertyChanged("LPInnerFecRateValue");
                }
            }
        }

        [Column(Name="GuardInterval", Storage="_GuardInterval", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int GuardIntervalValue
        {
            get
            {
                return this._GuardInterval;
            }
            set
            {
                if ((this._GuardInterval != value))
                {
                    this.SendPropertyChanging();
                    this._GuardInterval = value;
                    this.SendPropertyChanged("GuardIntervalValue");
                }
            }
        }

        [Column(Name="TransmissionMode", Storage="_TransmissionMode", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int TransmissionModeValue
        {
            get
            {
                return this._TransmissionMode;
            }
            set
            {
                if ((this._TransmissionMode != value))
                {
                    this.SendPropertyChanging();
                    this._TransmissionMode = value;
                    this.SendPropertyChanged("TransmissionModeValue");
                }
            }
        }

        [Column(Name="HierarchyAlpha", Storage="_HierarchyAlpha", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int HierarchyAlphaValue
        {
            get
            {
                return this._HierarchyAlpha;
            }
            set
            {
                if ((this._HierarchyAlpha != value))
                {
                    this.SendPropertyChanging();
                    this._HierarchyAlpha = value;
                    this.SendPropertyChanged("HierarchyAlphaValue");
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
        [Association(Name="Service_DvbTTuning", Storage="_Service", ThisKey="ServiceId", OtherKey="ServiceId", IsForeignKey=true, DeleteOnNull=true)]
        public Service Service
        {
            get
            {
                return this._Service.Entity;
            }
            set
            {
                Service previousValue = this._Service.Entity;
                if (((previousValue != value) 
                            || (this._Service.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Service.Entity = null;
                        previousValue.DvbTTuning = null;
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        value.DvbTTuning = this;
                        this._ServiceId = value.ServiceId;
                    }
                    else
                    {
                        this._ServiceId = default(System.Guid);
                    }
                    this.SendPropertyChanged("Service");
                }
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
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

        public FecCodeRate LPInnerFecRate
        {
            get
            {
                return (FecCodeRate)this.LPInnerFecRateValue;
            }
            set
            {
                this.LPInnerFecRateValue = (int)value;
            }
        }

        public GuardInterval GuardInterval
        {
            get
            {
                return (GuardInterval)this.GuardIntervalValue;
            }
            set
            {
                this.GuardIntervalValue = (int)value;
            }
        }

        public TransmissionMode TransmissionMode
        {
            get
            {
                return (TransmissionMode)this.TransmissionModeValue;
            }
            set
            {
                this.TransmissionModeValue = (int)value;
            }
        }

        public HAlpha HierarchyAlpha
        {
            get
            {
                return (HAlpha)this.HierarchyAlphaValue;
            }
            set
            {
                this.HierarchyAlphaValue = (int)value;
            }
        }
        public bool IsModifiedOnScan { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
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
