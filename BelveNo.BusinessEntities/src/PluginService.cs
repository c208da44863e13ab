using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class PluginService
    {
        public virtual Guid PluginServiceId { get; set; }
    }
}
