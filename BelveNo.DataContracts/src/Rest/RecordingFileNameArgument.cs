using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts.Rest
{
    /// <summary>
    /// The file name of a recording, as a REST argument.
    /// </summary>
    [DataContract]
    public class RecordingFileNameArgument
    {
        [DataMember]
        public string RecordingFileName { get; set; }
    }
}
