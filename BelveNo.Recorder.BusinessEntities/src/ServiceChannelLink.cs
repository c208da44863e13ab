using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// Links a service to a channel of the core services, one-to-one with its Service.
    /// </summary>
    [Table]
    public class ServiceChannelLink : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Guid _ServiceId;

        private Guid _LinkedChannelId;

        private string _LinkedChannelName;

        private EntityRef<Service> _Service;


        [Column(Storage="_ServiceId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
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
                    if (this._Service.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ServiceId = value;
                    this.SendPropertyChanged("ServiceId");
                }
            }
        }

        [Column(Storage="_LinkedChannelId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public Guid LinkedChannelId
        {
            get
            {
                return this._LinkedChannelId;
            }
            set
            {
                if ((this._LinkedChannelId != value))
                {
                    this.SendPropertyChanging();
                    this._LinkedChannelId = value;
                    this.SendPropertyChanged("LinkedChannelId");
                }
            }
        }

        [Column(Storage="_LinkedChannelName", DbType="NVarChar(200) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string LinkedChannelName
        {
            get
            {
                return this._LinkedChannelName;
            }
            set
            {
                if ((this._LinkedChannelName != value))
                {
                    this.SendPropertyChanging();
                    this._LinkedChannelName = value;
                    this.SendPropertyChanged("LinkedChannelName");
                }
            }
        }

        [Association(Name="Service_ServiceChannelLink", Storage="_Service", ThisKey="ServiceId", OtherKey="ServiceId", IsForeignKey=true, DeleteOnNull=true)]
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
                        previousValue.ServiceChannelLink = null;
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        value.ServiceChannelLink = this;
                        this._ServiceId = value.ServiceId;
                    }
                    else
                    {
                        this._ServiceId = default(Guid);
                    }
                    this.SendPropertyChanged("Service");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override void Detach()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging = null;
                this.PropertyChanged = null;
                _Service = Detach(_Service);
            }
        }
    }
}
