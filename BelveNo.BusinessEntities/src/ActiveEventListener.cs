using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ActiveEventListener
    {
        public virtual string ServiceBaseUrl { get; set; }
        public virtual string EventGroups { get; set; }
    }
}
