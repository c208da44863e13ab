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
using GuideChannel = BelveNo.BusinessEntities.GuideChannel;

internal sealed class ChannelRemover : ProcessorBase
{
  public void RemoveChannel(Guid channelId, bool deleteOrphanedGuideChannel)
  {
    using (var session = new UpdateSession(true))
    {
      Remove(session, channelId, deleteOrphanedGuideChannel);
      session.Commit();
    }
  }

  internal static void Remove(UpdateSession session, Guid channelId, bool deleteOrphanedGuideChannel)
  {
    foreach (var member in session.Session.CreateCriteria<ChannelGroupMember>().Add(Restrictions.Eq("ChannelId", channelId)).List<ChannelGroupMember>())
    {
      session.Session.Delete(member);
    }
    Channel channel = session.Session.Get<Channel>(channelId);
    if (channel != null)
    {
      session.Session.Delete(channel);
      session.Session.Flush();
      if (deleteOrphanedGuideChannel && channel.GuideChannelId.HasValue
        && new GuideChannelQuery(session).GetChannelsForGuideChannel(channel.GuideChannelId.Value).Count == 0)
      {
        GuideChannel guideChannel = session.Session.Get<GuideChannel>(channel.GuideChannelId.Value);
        if (guideChannel != null)
        {
          session.Session.Delete(guideChannel);
        }
      }
    }
  }
}
