/*
 * Defines a LINQ to SQL mapped key/value row with a string key as primary key and a string value.
 * Each property setter raises PropertyChanging before it stores a new value and PropertyChanged
 * after it, so change-tracking listeners see both sides of every real change.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table named after the class.
    /// </summary>
    [Table]
    public class Configuration : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private string _ConfigKey;
        private string _Value;

        public Configuration()
        {
        }

        /// <summary>
        /// The key is the primary key, so two rows cannot share it; UpdateCheck.Never keeps it out
        /// of optimistic concurrency checks on update.
        /// </summary>
        [Column(Storage = "_ConfigKey", DbType = "NVarChar(100) NOT NULL", CanBeNull = false, IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)]
        public string ConfigKey
        {
            get
            {
                return this._ConfigKey;
            }
            set
            {
                // Assigning an equal string is a no-op and raises no events.
                if ((this._ConfigKey != value))
                {
                    this.SendPropertyChanging();
                    this._ConfigKey = value;
                    this.SendPropertyChanged("ConfigKey");
                }
            }
        }

        [Column(Storage = "_Value", DbType = "NVarChar(4000) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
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
        /// <summary>
        /// One shared instance with an empty property name serves every PropertyChanging call, so
        /// listeners are told that something is about to change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
