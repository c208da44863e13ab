using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    /// <summary>
    /// A time of day, or a duration, in hours, minutes and seconds.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ScheduleTime
    {
        public ScheduleTime(int hours, int minutes, int seconds)
        {
            this.Hours = hours;
            this.Minutes = minutes;
            this.Seconds = seconds;
        }

        [DataMember]
        public int Hours { get; set; }

        [DataMember]
        public int Minutes { get; set; }

        [DataMember]
        public int Seconds { get; set; }

        public long Ticks
        {
            get { return new TimeSpan(this.Hours, this.Minutes, this.Seconds).Ticks; }
        }
    }
}
