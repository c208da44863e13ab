using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;

internal sealed class GuideProgramReader : ServiceBase
{
  public GuideProgramReader(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The programs of the guide channel that run in the time span, in start order.
  /// </summary>
  public List<GuideProgramSummary> ReadProgramSummaries(Guid guideChannelId, DateTime lowerTime, DateTime upperTime)
  {
    return GetSession().CreateCriteria<GuideProgram>()
      .Add(Restrictions.Eq("GuideChannelId", guideChannelId))
      .Add(Restrictions.Gt("StopTime", lowerTime))
      .Add(Restrictions.Lt("StartTime", upperTime))
      .AddOrder(Order.Asc("StartTime"))
      .SetProjection(GuideProgramProjection.GuideProgramSummaryProjection())
      .SetResultTransformer(Transformers.AliasToBean<GuideProgramSummary>())
      .List<GuideProgramSummary>() as List<GuideProgramSummary>;
  }
}
