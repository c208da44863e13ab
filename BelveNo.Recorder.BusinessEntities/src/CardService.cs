using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// Maps a service to a card that can receive it.
    /// </summary>
    [Table]
    public class CardService : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Guid _CardId;

        private Guid _ServiceId;

        private EntityRef<Card> _Card;

        private EntityRef<Service> _Service;


        [Column(Storage="_CardId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public Guid CardId
        {
            get
            {
                return this._CardId;
            }
            set
            {
                if ((this._CardId != value))
                {
                    if (this._Card.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._CardId = value;
                    this.SendPropertyChanged("CardId");
                }
            }
        }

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

        [Association(Name="Card_CardService", Storage="_Card", ThisKey="CardId", OtherKey="CardId", IsForeignKey=true)]
        public Card Card
        {
            get
            {
                return this._Card.Entity;
            }
            set
            {
                Card previousValue = this._Card.Entity;
                if (((previousValue != value)
                            || (this._Card.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Card.Entity = null;
                        previousValue.CardServices.Remove(this);
                    }
                    this._Card.Entity = value;
                    if ((value != null))
                    {
                        value.CardServices.Add(this);
                        this._CardId = value.CardId;
                    }
                    else
                    {
                        this._CardId = default(Guid);
                    }
                    this.SendPropertyChanged("Card");
                }
            }
        }

        [Association(Name="Service_CardService", Storage="_Service", ThisKey="ServiceId", OtherKey="ServiceId", IsForeignKey=true)]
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
                        previousValue.CardServices.Remove(this);
                    }
                    this._Service.Entity = value;
                    if ((value != null))
                    {
                        value.CardServices.Add(this);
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
                _Card = Detach(_Card);
                _Service = Detach(_Service);
            }
        }
    }
}
