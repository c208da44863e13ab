using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class Configuration
    {
        public virtual string Module { get; set; }
        public virtual string ConfigKey { get; set; }
        public virtual string Value { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual DateTime LastModifiedTime { get; set; }
    }
}
