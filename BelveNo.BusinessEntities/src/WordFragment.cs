using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class WordFragment
    {
        public virtual int WordFragmentId { get; set; }
        public virtual string Fragment { get; set; }
    }
}
