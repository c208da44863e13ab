using System;
using System.Collections.Generic;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class SetChannelGroupMembersCommand : ServiceBase
{
  public SetChannelGroupMembersCommand(ISessionContext context)
    : base(context)
  {
  }
}
