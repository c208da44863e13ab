using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SaveProcessingCommandCommand : ServiceBase
{
  public SaveProcessingCommandCommand(ISessionContext context)
    : base(context)
  {
  }

  public void SaveProcessingCommand(ProcessingCommand processingCommand)
  {
    if (processingCommand.ProcessingCommandId == Guid.Empty)
    {
      processingCommand.ProcessingCommandId = Guid.NewGuid();
      GetSession().Save(processingCommand);
    }
    else
    {
      GetSession().Merge(processingCommand);
    }
  }
}
