/*
 * Reads processing queue and command entities through the session: the queue entry due soonest,
 * and a command looked up by its id.
 */
using BelveNo.Business.Common;
using System;
using BelveNo.BusinessEntities;

internal sealed class ProcessingCommandQueueReader : ServiceBase
{
  public ProcessingCommandQueueReader(ISessionContext context)
    : base(context)
  {
  }

  public ProcessingCommandQueue GetNextProcessingCommandQueue()
  {
    // Orders by earliest RunAtTime and takes one row. UniqueResult gives null when the queue is
    // empty.
    return GetSession().CreateCriteria<ProcessingCommandQueue>()
      .AddOrder(NHibernate.Criterion.Order.Asc("RunAtTime"))
      .SetMaxResults(1)
      .UniqueResult<ProcessingCommandQueue>();
  }
}

internal sealed class ProcessingCommandGetter : ServiceBase
{
  public ProcessingCommandGetter(ISessionContext context)
    : base(context)
  {
  }

  public ProcessingCommand GetProcessingCommand(Guid processingCommandId)
  {
    // Get returns null for an unknown id.
    return GetSession().Get<ProcessingCommand>(processingCommandId);
  }
}
