/*
 * Lists up to 250 visible series programs on one web channel, ordered by start time. The query
 * projects distinct rows and maps them onto GuideProgramSummary by alias.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

using BelveNo.DataContracts;

internal sealed class GuideProgramFinder: ServiceBase
{
  public GuideProgramFinder(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// channelId is matched against the linked web channel's id. includeProgramsInPast only decides
  /// whether the start-time filter below is added.
  /// </summary>
  public List<GuideProgramSummary> ListGuidePrograms( string channelId, bool includeProgramsInPast )
  {
    ICriteria criteria = GetSession().CreateCriteria<BelveNo.BusinessEntities.GuideProgram>("GuideProgram")
      .Add(Restrictions.Eq("WebChannel.WebChannelId", channelId));
    // Without includeProgramsInPast only programs starting after the local current time are returned;
    // otherwise past programs on the channel are included too.
    if (!includeProgramsInPast)
    {
      criteria = criteria.Add(Restrictions.Gt("GuideProgram.StartTime", DateTime.Now));
    }
    // CreateAlias joins inner by default, so programs with no rows behind ProgramCredits.Credits
    // drop out. The Distinct projection then folds the repeated rows this join can produce.
    criteria = criteria.CreateAlias("ProgramCredits.Credits", "CreditsCache")
      .CreateAlias("GuideProgram.Program", "Program")
      .Add(Restrictions.Eq("Program.IsSeries", true))
      .Add(Restrictions.Eq("GuideProgram.IsHidden", false))
      .AddOrder(Order.Asc("StartTime"))
      .SetMaxResults(250);
    // Projected columns are copied onto GuideProgramSummary properties whose names match their
    // aliases. SetTimeout allows the query up to 300 seconds.
    return criteria.SetProjection(Projections.Distinct(GuideProgramProjection.GetProjection()))
      .SetResultTransformer(Transformers.AliasToBean<GuideProgramSummary>())
      .SetTimeout(300)
      .List<GuideProgramSummary>() as List<GuideProgramSummary>;
  }
}
