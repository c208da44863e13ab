using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [CollectionDataContract(Namespace = "http://www.belveno.com")]
    public class ScheduleRules : List<ScheduleRule>
    {
        /// <returns>The first rule of the given type, or null.</returns>
        public ScheduleRule FindRuleByType(ScheduleRuleType type)
        {
            return this.Find(r => r.Type == type);
        }
    }
}
