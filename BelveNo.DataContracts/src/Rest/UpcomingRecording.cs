using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The REST form of BelveNo.DataContracts.UpcomingRecording.
    /// </summary>
    [DataContract]
    public class UpcomingRecording
    {
        [DataMember]
        public UpcomingProgram Program { get; set; }

        [DataMember]
        public DateTime ActualStartTime { get; set; }

        [DataMember]
        public DateTime ActualStopTime { get; set; }
    }
}
