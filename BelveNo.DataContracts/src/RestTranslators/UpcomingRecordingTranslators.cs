using System.Collections.Generic;
using System.Linq;

namespace BelveNo.DataContracts.RestTranslators
{
    public static class UpcomingRecordingTranslators
    {
        public static List<Rest.UpcomingRecording> ToDataContracts(IEnumerable<BelveNo.DataContracts.UpcomingRecording> recordings)
        {
            if (recordings == null)
            {
                return null;
            }
            return recordings.Select(r => new Rest.UpcomingRecording()
            {
                Program = UpcomingProgramTranslators.ToDataContract(r.Program),
                ActualStartTime = r.ActualStartTimeUtc.ToLocalTime(),
                ActualStopTime = r.ActualStopTimeUtc.ToLocalTime()
            }).ToList();
        }
    }
}
