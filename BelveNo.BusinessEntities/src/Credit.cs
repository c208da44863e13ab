using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class Credit
    {
        public virtual int CreditId { get; set; }
        public virtual string FullName { get; set; }
    }
}
