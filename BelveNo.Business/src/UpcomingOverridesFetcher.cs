/*
 * Loads every upcoming program override with no filter or ordering; the as cast yields null
 * instead of throwing if the list returned is not a List.
 */
using BelveNo.Business.Common;
using System.Collections.Generic;
using BelveNo.BusinessEntities;

internal sealed class UpcomingOverridesFetcher : ServiceBase
{
    public UpcomingOverridesFetcher(ISessionContext context)
      : base(context)
    {
    }

    public List<UpcomingProgramOverrides> GetUpcomingOverrides()
    {
        return GetSession().CreateCriteria<UpcomingProgramOverrides>()
                   .List<UpcomingProgramOverrides>() as List<UpcomingProgramOverrides>;
    }
}
