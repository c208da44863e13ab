/*
 * Finds the single override for a channel whose time lies strictly within twelve hours of the
 * given start.
 */
using BelveNo.Business.Common;
using System;
using BelveNo.BusinessEntities;
using NHibernate.Criterion;

internal sealed class UpcomingOverrideFinder : ServiceBase
{
    public UpcomingOverrideFinder(ISessionContext context)
      : base(context)
    {
    }

    public UpcomingProgramOverrides FindUpcomingOverride(Guid channelId, DateTime mustStartTime)
    {
        // For a start of 20:00 the window runs from 08:00 to 08:00 the next day, both ends
        // excluded; no match yields null.
        return GetSession().CreateCriteria<UpcomingProgramOverrides>()
            .Add(Restrictions.Eq(StringLookup.Get(-2013756363), channelId))
            .Add(Restrictions.Gt(StringLookup.Get(-2013743943), mustStartTime.AddHours(-12)))
            .Add(Restrictions.Lt(StringLookup.Get(-2013743943), mustStartTime.AddHours(12)))
            .UniqueResult<UpcomingProgramOverrides>();
    }
}
