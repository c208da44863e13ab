using System.Collections.Generic;
using System.Linq;

namespace BelveNo.DataContracts.RestTranslators
{
    public static class ScheduleRecordedProgramTranslators
    {
        public static List<BelveNo.DataContracts.ScheduleRecordedProgram> ToBusinessEntities(IEnumerable<Rest.ScheduleRecordedProgram> programs)
        {
            if (programs == null)
            {
                return null;
            }
            return programs.Select(p => new BelveNo.DataContracts.ScheduleRecordedProgram()
            {
                ScheduleRecordedProgramId = p.ScheduleRecordedProgramId,
                ScheduleId = p.ScheduleId,
                Title = p.Title,
                Episode = p.Episode
            }).ToList();
        }
    }
}
