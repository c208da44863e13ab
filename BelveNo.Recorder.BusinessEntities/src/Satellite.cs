using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// A satellite position that a DVB-S card receives, with its DiSEqC switch port.
    /// </summary>
    [Table]
    public class Satellite : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Guid _SatelliteId;

        private Guid _CardId;

        private int _OrbitalPosition;

        private string _Name;

        private System.Nullable<int> _DiSEqC;

        private EntityRef<Card> _Card;


        [Column(Storage="_SatelliteId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public Guid SatelliteId
        {
            get
            {
                return this._SatelliteId;
            }
            set
            {
                if ((this._SatelliteId != value))
                {
                    this.SendPropertyChanging();
                    this._SatelliteId = value;
                    this.SendPropertyChanged("SatelliteId");
                }
            }
        }

        [Column(Storage="_CardId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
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

        [Column(Storage="_DiSEqC", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> DiSEqC
        {
            get
            {
                return this._DiSEqC;
            }
            set
            {
                if ((this._DiSEqC != value))
                {
                    this.SendPropertyChanging();
                    this._DiSEqC = value;
                    this.SendPropertyChanged("DiSEqC");
                }
            }
        }

        [Association(Name="Card_Satellite", Storage="_Card", ThisKey="CardId", OtherKey="CardId", IsForeignKey=true)]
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
                        previousValue.Satellites.Remove(this);
                    }
                    this._Card.Entity = value;
                    if ((value != null))
                    {
                        value.Satellites.Add(this);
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
            }
        }
    }
}
