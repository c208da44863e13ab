/*
 * Maps a row of the Card table through LINQ to SQL, using the same setter pattern as AtscTuning.
 * An unchanged value does nothing; otherwise the setter raises PropertyChanging with a shared
 * unnamed argument, writes the field, then raises PropertyChanged with the name. CardType and
 * InputType are enum views over the int columns CardTypeValue and InputTypeValue. Three child
 * sets, CardSettings, CardServices and Satellites, are joined on CardId, and their add and remove
 * callbacks keep each child's Card reference pointing at the owning card. Detach clears the
 * handlers and rebuilds the three sets with the same callbacks.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.BusinessEntities
{
	[Table]
	public class Card : LinqEntityBase, INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every card; the empty name tells a PropertyChanging listener only that this
		/// card is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _CardId;
		
		private int _CardNumber;
		
		private int _CardType;
		
		private string _Name;
		
		private string _DevicePath;
		
		private System.Nullable<System.Guid> _HybridUniqueKey;
		
		private int _CamLimit;
		
		private bool _IsEnabled;
		
		private bool _IsMdapiEnabled;
		
		private int _LowOscillatorFrequency;
		
		private int _HighOscillatorFrequency;
		
		private int _LnbSwitchFrequency;
		
		private System.Nullable<System.Guid> _LnbTypeKey;
		
		private int _InputType;
		
		/// <summary>
		/// Holds the child rows whose CardId matches this card's. The constructor wires the
		/// callbacks that keep each child's Card reference in step.
		/// </summary>
		private System.Data.Linq.EntitySet<CardSetting> _CardSettings;
		
		private System.Data.Linq.EntitySet<CardService> _CardServices;
		
		private System.Data.Linq.EntitySet<Satellite> _Satellites;
		
		public Card()
		{
			// Each set gets an add and a remove callback. Adding a CardSetting to CardSettings
			// runs attach_CardSettings, which sets that setting's Card to this card; removing it
			// runs detach_CardSettings, which sets it to null.
			this._CardSettings = new System.Data.Linq.EntitySet<CardSetting>(new System.Action<CardSetting>(this.attach_CardSettings), new System.Action<CardSetting>(this.detach_CardSettings));
			this._CardServices = new System.Data.Linq.EntitySet<CardService>(new System.Action<CardService>(this.attach_CardServices), new System.Action<CardService>(this.detach_CardServices));
			this._Satellites = new System.Data.Linq.EntitySet<Satellite>(new System.Action<Satellite>(this.attach_Satellites), new System.Action<Satellite>(this.detach_Satellites));
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The type of the card.
        /// </summary>
        public CardType CardType
        {
            // Unchecked cast, so a stored value with no CardType member is returned as that raw
            // number.
            get
            {
                return (CardType)this.CardTypeValue;
            }
            set
            {
                // Writes through CardTypeValue, the mapped property, so change events carry the
                // name CardTypeValue.
                this.CardTypeValue = (int)value;
            }
        }

        /// <summary>
        /// The input type of the card.
        /// </summary>
        public CardInputType InputType
        {
            get
            {
                return (CardInputType)InputTypeValue;
            }
            set
            {
                // As with CardType, the change event carries the name InputTypeValue.
                this.InputTypeValue = (int)value;
            }
        }

        /// <summary>
        /// Not mapped to any column, so its value lives only on this object and is neither loaded
        /// nor saved.
        /// </summary>
        public bool IsPresent
        {
            get;
            set;
        }

        /// <summary>
        /// Primary key, and the value each child set joins on through the child's own CardId.
        /// </summary>
        [Column(Storage="_CardId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
		public System.Guid CardId
		{
			get
			{
				return this._CardId;
			}
			set
			{
				if ((this._CardId != value))
				{
					this.SendPropertyChanging();
					this._CardId = value;
					this.SendPropertyChanged("CardId");
				}
			}
		}
		
		[Column(Storage="_CardNumber", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CardNumber
		{
			get
			{
				return this._CardNumber;
			}
			set
			{
				if ((this._CardNumber != value))
				{
					this.SendPropertyChanging();
					this._CardNumber = value;
					this.SendPropertyChanged("CardNumber");
				}
			}
		}
		
		/// <summary>
		/// The column is named CardType while the property is CardTypeValue; Name ties the property
		/// to that column.
		/// </summary>
		[Column(Name="CardType", Storage="_CardType", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CardTypeValue
		{
			get
			{
				return this._CardType;
			}
			set
			{
				if ((this._CardType != value))
				{
					this.SendPropertyChanging();
					this._CardType = value;
					this.SendPropertyChanged("CardTypeValue");
				}
			}
		}
		
		[Column(Storage="_Name", DbType="NVarChar(200) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
		
		[Column(Storage="_DevicePath", DbType="NVarChar(1000) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DevicePath
		{
			get
			{
				return this._DevicePath;
			}
			set
			{
				if ((this._DevicePath != value))
				{
					this.SendPropertyChanging();
					this._DevicePath = value;
					this.SendPropertyChanged("DevicePath");
				}
			}
		}
		
		/// <summary>
		/// Nullable: null stores no key, and null compared with null counts as no change.
		/// </summary>
		[Column(Storage="_HybridUniqueKey", DbType="UniqueIdentifier", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.Guid> HybridUniqueKey
		{
			get
			{
				return this._HybridUniqueKey;
			}
			set
			{
				if ((this._HybridUniqueKey != value))
				{
					this.SendPropertyChanging();
					this._HybridUniqueKey = value;
					this.SendPropertyChanged("HybridUniqueKey");
				}
			}
		}
		
		[Column(Storage="_CamLimit", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int CamLimit
		{
			get
			{
				return this._CamLimit;
			}
			set
			{
				if ((this._CamLimit != value))
				{
					this.SendPropertyChanging();
					this._CamLimit = value;
					this.SendPropertyChanged("CamLimit");
				}
			}
		}
		
		[Column(Storage="_IsEnabled", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool IsEnabled
		{
			get
			{
				return this._IsEnabled;
			}
			set
			{
				if ((this._IsEnabled != value))
				{
					this.SendPropertyChanging();
					this._IsEnabled = value;
					this.SendPropertyChanged("IsEnabled");
				}
			}
		}
		
		[Column(Storage="_IsMdapiEnabled", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool IsMdapiEnabled
		{
			get
			{
				return this._IsMdapiEnabled;
			}
			set
			{
				if ((this._IsMdapiEnabled != value))
				{
					this.SendPropertyChanging();
					this._IsMdapiEnabled = value;
					this.SendPropertyChanged("IsMdapiEnabled");
				}
			}
		}
		
		[Column(Storage="_LowOscillatorFrequency", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int LowOscillatorFrequency
		{
			get
			{
				return this._LowOscillatorFrequency;
			}
			set
			{
				if ((this._LowOscillatorFrequency != value))
				{
					this.SendPropertyChanging();
					this._LowOscillatorFrequency = value;
					this.SendPropertyChanged("LowOscillatorFrequency");
				}
			}
		}
		
		[Column(Storage="_HighOscillatorFrequency", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int HighOscillatorFrequency
		{
			get
			{
				return this._HighOscillatorFrequency;
			}
			set
			{
				if ((this._HighOscillatorFrequency != value))
				{
					this.SendPropertyChanging();
					this._HighOscillatorFrequency = value;
					this.SendPropertyChanged("HighOscillatorFrequency");
				}
			}
		}
		
		[Column(Storage="_LnbSwitchFrequency", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int LnbSwitchFrequency
		{
			get
			{
				return this._LnbSwitchFrequency;
			}
			set
			{
				if ((this._LnbSwitchFrequency != value))
				{
					this.SendPropertyChanging();
					this._LnbSwitchFrequency = value;
					this.SendPropertyChanged("LnbSwitchFrequency");
				}
			}
		}
		
		[Column(Storage="_LnbTypeKey", DbType="UniqueIdentifier", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.Guid> LnbTypeKey
		{
			get
			{
				return this._LnbTypeKey;
			}
			set
			{
				if ((this._LnbTypeKey != value))
				{
					this.SendPropertyChanging();
					this._LnbTypeKey = value;
					this.SendPropertyChanged("LnbTypeKey");
				}
			}
		}
		
		[Column(Name="InputType", Storage="_InputType", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int InputTypeValue
		{
			get
			{
				return this._InputType;
			}
			set
			{
				if ((this._InputType != value))
				{
					this.SendPropertyChanging();
					this._InputType = value;
					this.SendPropertyChanged("InputTypeValue");
				}
			}
		}
		
		[Association(Name="Card_CardSetting", Storage="_CardSettings", ThisKey="CardId", OtherKey="CardId")]
		public EntitySet<CardSetting> CardSettings
		{
			get
			{
				return this._CardSettings;
			}
			set
			{
				// Assign replaces the contents of the existing set instead of swapping the
				// instance, so the constructor's callbacks run for each entity added or removed.
				this._CardSettings.Assign(value);
			}
		}
		
		[Association(Name="Card_CardService", Storage="_CardServices", ThisKey="CardId", OtherKey="CardId")]
		public EntitySet<CardService> CardServices
		{
			get
			{
				return this._CardServices;
			}
			set
			{
				this._CardServices.Assign(value);
			}
		}
		
		[Association(Name="Card_Satellite", Storage="_Satellites", ThisKey="CardId", OtherKey="CardId")]
		public EntitySet<Satellite> Satellites
		{
			get
			{
				return this._Satellites;
			}
			set
			{
				this._Satellites.Assign(value);
			}
		}
		
		/// <summary>
		/// A no-op without subscribers. After Detach there are none, so callbacks that run while
		/// the sets are rebuilt raise nothing.
		/// </summary>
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
		
		/// <summary>
		/// Runs when a setting is added to CardSettings. The changing notice goes out before the
		/// child's Card is set, and all six callbacks follow this order.
		/// </summary>
		private void attach_CardSettings(CardSetting entity)
		{
			this.SendPropertyChanging();
			entity.Card = this;
		}
		
		/// <summary>
		/// Runs on removal; setting Card to null unlinks the setting from this card.
		/// </summary>
		private void detach_CardSettings(CardSetting entity)
		{
			this.SendPropertyChanging();
			entity.Card = null;
		}
		
		private void attach_CardServices(CardService entity)
		{
			this.SendPropertyChanging();
			entity.Card = this;
		}
		
		private void detach_CardServices(CardService entity)
		{
			this.SendPropertyChanging();
			entity.Card = null;
		}
		
		private void attach_Satellites(Satellite entity)
		{
			this.SendPropertyChanging();
			entity.Card = this;
		}
		
		private void detach_Satellites(Satellite entity)
		{
			this.SendPropertyChanging();
			entity.Card = null;
		}
        /// <summary>
        /// Guarded like AtscTuning.Detach: only a card with a PropertyChanging handler is detached.
        /// The handlers are cleared before the sets are rebuilt, so a second call on the same card
        /// stops at the guard.
        /// </summary>
        public override void Detach()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging = null;
                PropertyChanged = null;

                // Every set is rebuilt, so none keeps a loader of the old context (which would
                // refuse the card to a later Attach).
                _Satellites = Detach(_Satellites, attach_Satellites, detach_Satellites);
                _CardSettings = Detach(_CardSettings, attach_CardSettings, detach_CardSettings);
                _CardServices = Detach(_CardServices, attach_CardServices, detach_CardServices);
            }
        }
    }
}
