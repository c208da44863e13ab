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

internal sealed class DayRecordingSummaryQuery : ServiceBase
{
  public DayRecordingSummaryQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<RecordingSummary> FindRecordingSummaries(ChannelType channelType, DateTime recordingDay, bool includeNonExisting)
  {
    return RecordingSummaryFilter.Summaries(GetSession().CreateCriteria<Recording>()
      .Add(Restrictions.Eq("ChannelType", channelType))
      .Add(Restrictions.Ge("RecordingStartTime", recordingDay.Date))
      .Add(Restrictions.Lt("RecordingStartTime", recordingDay.Date.AddDays(1))), includeNonExisting);
  }
}
