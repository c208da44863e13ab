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

internal sealed class CategoryRecordingSummaryQuery : ServiceBase
{
  public CategoryRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<RecordingSummary> FindRecordingSummaries(ChannelType channelType, string category, bool includeNonExisting)
  {
    return RecordingSummaryFilter.Summaries(GetSession().CreateCriteria<Recording>()
      .Add(Restrictions.Eq("ChannelType", channelType))
      .Add(category == null ? Restrictions.IsNull("Category") : Restrictions.Eq("Category", category)), includeNonExisting);
  }
}
