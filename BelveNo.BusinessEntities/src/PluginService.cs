using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class PluginService
    {
        public virtual Guid PluginServiceId { get; set; }
        public virtual string Name { get; set; }
        public virtual string ServiceUrl { get; set; }
        public virtual bool IsActive { get; set; }
    }
}
