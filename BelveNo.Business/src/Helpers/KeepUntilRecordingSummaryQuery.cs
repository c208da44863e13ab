using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Recording = BelveNo.BusinessEntities.Recording;

internal sealed class KeepUntilRecordingSummaryQuery : ServiceBase
{
  public KeepUntilRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<RecordingSummary> FindRecordingSummaries(KeepUntilMode keepUntilMode)
  {
    return RecordingSummaryFilter.Summaries(GetSession().CreateCriteria<Recording>().Add(Restrictions.Eq("KeepUntilMode", keepUntilMode)), true);
  }
}
