using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.BusinessEntities
{
    public class MailOutbox
    {
        public virtual int MailOutboxId { get; set; }
        public virtual MailType MailType { get; set; }
        public virtual string ToAddresses { get; set; }
        public virtual string Subject { get; set; }
        public virtual string Body { get; set; }
        public virtual string HtmlBody { get; set; }
        public virtual DateTime MailCreatedTime { get; set; }
    }
}
