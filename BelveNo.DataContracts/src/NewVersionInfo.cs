using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class NewVersionInfo
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string AssemblyVersion { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public string Url { get; set; }
    }
}
