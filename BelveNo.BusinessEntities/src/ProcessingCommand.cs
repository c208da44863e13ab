using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ProcessingCommand
    {
        public virtual Guid ProcessingCommandId { get; set; }
        public virtual string Name { get; set; }
        public virtual ProcessingRunMode RunMode { get; set; }
        public virtual int? RunAtHours { get; set; }
        public virtual int? RunAtMinutes { get; set; }
        public virtual bool IsDefaultTelevision { get; set; }
        public virtual bool IsDefaultRadio { get; set; }
    }
}
