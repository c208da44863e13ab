using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Channel = BelveNo.BusinessEntities.Channel;
using ChannelGroup = BelveNo.BusinessEntities.ChannelGroup;

internal sealed class GuideRepository : ServiceBase
{
  public GuideRepository(ISessionContext context)
    : base(context)
  {
  }

  public List<CurrentAndNextProgram> GetCurrentProgramsForChannels(List<Channel> channels, bool includeLiveState, LiveStream liveStream)
  {
    return new CurrentAndNextProgramProvider(GetContext()).GetCurrentAndNext(channels, includeLiveState, liveStream);
  }
}
