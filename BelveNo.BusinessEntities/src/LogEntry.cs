using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class LogEntry
    {
        public virtual int LogId { get; set; }
        public virtual string Module { get; set; }
        public virtual LogSeverity LogSeverity { get; set; }
        public virtual DateTime LogTime { get; set; }
        public virtual string Message { get; set; }
    }
}
