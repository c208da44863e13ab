using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class ScheduleRepository : ServiceBase
{
  public ScheduleRepository(ISessionContext context)
    : base(context)
  {
  }

  public Schedule GetById(Guid scheduleId)
  {
    return GetSession().Get<Schedule>(scheduleId);
  }
}
