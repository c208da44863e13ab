/*
 * Loads one guide channel's programs within a time window through an NHibernate criteria query,
 * optionally filling in details for each.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using NHibernate.Criterion;

internal sealed class GuideProgramQuery : ServiceBase
{
  public GuideProgramQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<GuideProgram> GetGuidePrograms(Guid guideChannelId, DateTime lowerTime, DateTime upperTime, bool loadDetails)
  {
    // The strict Gt and Lt bounds exclude programs exactly at either limit; one more property must
    // be false, results are sorted ascending by the upper-bound property, and the query may run up
    // to 300 seconds.
    List<GuideProgram> programs = GetSession().CreateCriteria<GuideProgram>()
      .Add(Restrictions.Eq(StringLookup.Get(-2013742229), guideChannelId))
      .Add(Restrictions.Gt(StringLookup.Get(-2013743936), lowerTime))
      .Add(Restrictions.Lt(StringLookup.Get(-2013743943), upperTime))
      .Add(Restrictions.Eq(StringLookup.Get(-2013743887), false))
      .AddOrder(Order.Asc(StringLookup.Get(-2013743943)))
      .SetTimeout(300)
      .List<GuideProgram>() as List<GuideProgram>;
    if (loadDetails)
    {
      // Runs one projection per program on the same session, so cost grows with the result count.
      programs.ForEach(LoadDetails);
    }
    return programs;
  }

  private void LoadDetails(GuideProgram guideProgram)
  {
    GuideProgramProjection.Apply(GetSession(), guideProgram);
  }
}
