using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class UpcomingGuideProgram
    {
        [DataMember]
        public Guid GuideProgramId { get; set; }

        [DataMember]
        public int GuideProgramIntId { get; set; }

        [DataMember]
        public Guid ChannelId { get; set; }

        [DataMember]
        public int ChannelIntId { get; set; }

        [DataMember]
        public Guid ScheduleId { get; set; }

        [DataMember]
        public int ScheduleIntId { get; set; }

        [DataMember]
        public UpcomingProgramPriority Priority { get; set; }

        [DataMember]
        public bool IsPartOfSeries { get; set; }

        [DataMember]
        public bool IsCancelled { get; set; }

        [DataMember]
        public UpcomingCancellationReason CancellationReason { get; set; }

        /// <summary>
        /// The same id for the same program on the same channel, whichever schedule queued it.
        /// </summary>
        public Guid GetUniqueUpcomingProgramId()
        {
            byte[] bytes = this.GuideProgramId.ToByteArray();
            byte[] channel = this.ChannelId.ToByteArray();
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= channel[i];
            }
            return new Guid(bytes);
        }
    }
}
