using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ScheduleProcessingCommand
    {
        [DataMember]
        public Guid ProcessingCommandId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
