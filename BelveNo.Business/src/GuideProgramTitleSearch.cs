/*
 * Lists distinct display names of visible channels whose names contain a word starting with the
 * given text and that carry non-generic guide programs. The list can be limited to one channel
 * type and to programs that have not yet ended.
 */
using BelveNo.Business.Common;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using NHibernate;
using NHibernate.Criterion;
using System;

internal sealed class GuideProgramTitleSearch : ServiceBase
{
    public GuideProgramTitleSearch(ISessionContext context)
      : base(context)
    {
    }

    public List<string> FindTitles(BelveNo.DataContracts.ChannelType? channelType, string channelName, bool includePastPrograms)
    {
        // The four patterns match the text at the start of the name or after a space, '(' or '/ ';
        // for "One" they accept "One HD", "BBC One" and "(One)".
        ICriteria criteria = GetSession()
            .CreateCriteria<GuideProgram>("gp")
            .CreateAlias("GuideChannel", "gc")
            .CreateAlias("gc.Channels", "chs")
            .Add(Expression.Eq("chs.VisibleInGuide", true))
            .Add(
                new Disjunction()
                  .Add(Expression.Like("chs.LocalDisplayName", channelName + '%'))
                  .Add(Expression.Like("chs.LocalDisplayName", "% " + channelName + '%'))
                  .Add(Expression.Like("chs.LocalDisplayName", "(" + channelName + "%"))
                  .Add(Expression.Like("chs.LocalDisplayName", "/ " + channelName + "%"))
                )
            .Add(Expression.Eq("gp.IsGeneric", false));
        if (channelType != null)
        {
            criteria = criteria.Add(Expression.Eq("chs.Type", channelType.Value));
        }
        if (!includePastPrograms)
        {
            criteria = criteria.Add(Expression.Gt("gp.StopTimeUtc", DateTime.UtcNow));
        }
        // Names come back de-duplicated, sorted, capped at 250, with a 300-second timeout.
        return criteria
            .SetProjection(Projections.Distinct(Projections.Property("chs.LocalDisplayName")))
            .AddOrder(Order.Asc("chs.LocalDisplayName"))
            .SetMaxResults(250)
            .SetTimeout(300)
            .List<string>() as List<string>;
    }
}
