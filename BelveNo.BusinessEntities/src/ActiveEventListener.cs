using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class ActiveEventListener
    {
        public virtual string ServiceBaseUrl { get; set; }
        public virtual EventGroup EventGroups { get; set; }
    }
}
