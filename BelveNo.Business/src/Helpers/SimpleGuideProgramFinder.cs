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

internal sealed class SimpleGuideProgramFinder : ServiceBase
{
  public SimpleGuideProgramFinder(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The programs whose title contains the expression, earliest first, at most 250; past programs
  /// only with includeProgramsInPast.
  /// </summary>
  public List<GuideProgramSummary> FindGuideProgramsBySimpleSearchExpression(string expression, bool includeProgramsInPast)
  {
    ICriteria criteria = GetSession().CreateCriteria<GuideProgram>()
      .Add(Restrictions.InsensitiveLike("Title", expression, MatchMode.Anywhere));
    if (!includeProgramsInPast)
    {
      criteria.Add(Restrictions.Gt("StopTimeUtc", DateTime.UtcNow));
    }
    return criteria.AddOrder(Order.Asc("StartTime")).SetMaxResults(250)
      .SetProjection(GuideProgramProjection.GuideProgramSummaryProjection())
      .SetResultTransformer(Transformers.AliasToBean<GuideProgramSummary>())
      .List<GuideProgramSummary>() as List<GuideProgramSummary>;
  }
}
