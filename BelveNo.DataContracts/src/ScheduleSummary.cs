using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ScheduleSummary
    {
        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ChannelType ChannelType { get; set; }

        [DataMember]
        public ScheduleType ScheduleType { get; set; }

        [DataMember]
        public SchedulePriority SchedulePriority { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
    }
}
