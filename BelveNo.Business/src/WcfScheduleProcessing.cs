/*
 * Lists processing entities through NHibernate criteria. One query returns every processing
 * command, sorted by a property named through StringLookup. The other returns the schedule
 * processing rows whose property from StringLookup equals a given schedule id.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;

internal sealed class ProcessingCommandLister : ServiceBase
{
  public ProcessingCommandLister(ISessionContext context)
    : base(context)
  {
  }

  public List<ProcessingCommand> GetAllProcessingCommands()
  {
    return GetSession().CreateCriteria<ProcessingCommand>()
      .AddOrder(NHibernate.Criterion.Order.Asc(StringLookup.Get(-2013743959)))
      .List<ProcessingCommand>() as List<ProcessingCommand>;
  }
} // end class

internal sealed class ScheduleProcessingLister : ServiceBase
{
  public ScheduleProcessingLister(ISessionContext context)
    : base(context)
  {
  }

  public List<ScheduleProcessing> GetScheduleProcessings(Guid scheduleId)
  {
    // The id is the only filter, so an id with no rows gives an empty list.
    return GetSession().CreateCriteria<ScheduleProcessing>()
      .Add(NHibernate.Criterion.Restrictions.Eq(StringLookup.Get(-2013753626), scheduleId))
      .List<ScheduleProcessing>() as List<ScheduleProcessing>;
  }
} // end class
