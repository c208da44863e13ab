using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class TeletextPage
    {
        [DataMember]
        public int PageNumber { get; set; }

        [DataMember]
        public int SubPageNumber { get; set; }

        [DataMember]
        public int SubPageCount { get; set; }

        [DataMember]
        public byte[] Content { get; set; }

        [DataMember]
        public int RedPageNumber { get; set; }

        [DataMember]
        public int GreenPageNumber { get; set; }

        [DataMember]
        public int YellowPageNumber { get; set; }

        [DataMember]
        public int BluePageNumber { get; set; }
    }
}
