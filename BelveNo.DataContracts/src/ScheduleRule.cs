using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class ScheduleRule
    {
        [DataMember]
        public ScheduleRuleType Type { get; set; }

        [DataMember]
        public List<object> Arguments { get; set; }
    }
}
