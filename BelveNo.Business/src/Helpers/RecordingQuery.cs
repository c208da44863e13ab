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

internal sealed class RecordingQuery : ServiceBase
{
  public RecordingQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<Recording> FindRecordings(ChannelType channelType, Guid? scheduleId, string programTitle, string category, Guid? channelId, bool includeNonExisting)
  {
    ICriteria criteria = GetSession().CreateCriteria<Recording>()
      .Add(Restrictions.Eq("ChannelType", channelType))
      .Add(Restrictions.Eq("PendingDelete", false));
    if (scheduleId.HasValue)
    {
      criteria.Add(Restrictions.Eq("ScheduleId", scheduleId.Value));
    }
    if (programTitle != null)
    {
      criteria.Add(Restrictions.Eq("Title", programTitle));
    }
    if (category != null)
    {
      criteria.Add(Restrictions.Eq("Category", category));
    }
    if (channelId.HasValue)
    {
      criteria.Add(Restrictions.Eq("ChannelId", channelId.Value));
    }
    var recordings = criteria.AddOrder(Order.Desc("ProgramStartTime")).List<Recording>() as List<Recording>;
    return includeNonExisting ? recordings : recordings.FindAll(r => File.Exists(r.RecordingFileName));
  }
}
