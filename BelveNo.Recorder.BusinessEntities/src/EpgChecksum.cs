using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// The MD5 of EPG data already imported, with the time of the programme it describes.
    /// </summary>
    [Table]
    public class EpgChecksum : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private string _MD5;

        private DateTime _EpgTime;


        [Column(Storage="_MD5", DbType="NVarChar(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
        public string MD5
        {
            get
            {
                return this._MD5;
            }
            set
            {
                if ((this._MD5 != value))
                {
                    this.SendPropertyChanging();
                    this._MD5 = value;
                    this.SendPropertyChanged("MD5");
                }
            }
        }

        [Column(Storage="_EpgTime", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public DateTime EpgTime
        {
            get
            {
                return this._EpgTime;
            }
            set
            {
                if ((this._EpgTime != value))
                {
                    this.SendPropertyChanging();
                    this._EpgTime = value;
                    this.SendPropertyChanged("EpgTime");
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
    }
}
