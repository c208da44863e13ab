using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// A named setting of a card; the key is the card and the setting name.
    /// </summary>
    [Table]
    public class CardSetting : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Guid _CardId;

        private string _Name;

        private string _Value;

        private EntityRef<Card> _Card;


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

        [Column(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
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

        [Column(Storage="_Value", DbType="NVarChar(4000)", UpdateCheck=UpdateCheck.Never)]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                if ((this._Value != value))
                {
                    this.SendPropertyChanging();
                    this._Value = value;
                    this.SendPropertyChanged("Value");
                }
            }
        }

        [Association(Name="Card_CardSetting", Storage="_Card", ThisKey="CardId", OtherKey="CardId", IsForeignKey=true)]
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
                        previousValue.CardSettings.Remove(this);
                    }
                    this._Card.Entity = value;
                    if ((value != null))
                    {
                        value.CardSettings.Add(this);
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
