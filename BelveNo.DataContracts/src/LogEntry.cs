using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class LogEntry
    {
        [DataMember]
        public int LogId { get; set; }

        [DataMember]
        public string Module { get; set; }

        [DataMember]
        public LogSeverity LogSeverity { get; set; }

        [DataMember]
        public DateTime LogTime { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
