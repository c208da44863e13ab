using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.ScheduleRecordedProgram.
    /// </summary>
    [DataContract]
    public class ScheduleRecordedProgram
    {
        [DataMember]
        public int ScheduleRecordedProgramId { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Episode { get; set; }
    }
}
