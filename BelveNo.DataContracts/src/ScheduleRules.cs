using System;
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

        /// <summary>
        /// Throws when a rule has no arguments, or a manual schedule lacks its start time, duration
        /// or channel.
        /// </summary>
        public void Validate()
        {
            foreach (ScheduleRule rule in this)
            {
                if (rule.Arguments == null || rule.Arguments.Count == 0)
                {
                    throw new BelveNoException("Schedule rule {0} has no arguments.", rule.Type);
                }
            }
            ScheduleRule manualRule = FindRuleByType(ScheduleRuleType.ManualSchedule);
            if (manualRule != null
                && (manualRule.Arguments.Count != 2 || !(manualRule.Arguments[0] is DateTime) || !(manualRule.Arguments[1] is ScheduleTime)
                    || FindRuleByType(ScheduleRuleType.Channels) == null))
            {
                throw new BelveNoException("A manual schedule needs a start time, a duration and a channel.");
            }
        }
    }
}
