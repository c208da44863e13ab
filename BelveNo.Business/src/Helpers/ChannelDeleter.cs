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

internal sealed class ChannelDeleter : ProcessorBase
{
  public void DeleteChannelData(Guid channelGroupId, bool deleteOrphanedChannels, bool deleteOrphanedGuideChannels)
  {
    using (var session = new UpdateSession(true))
    {
      Guid[] channelIds = new ChannelGroupMembersQuery(session).GetMembers(channelGroupId);
      new SetChannelGroupMembersCommand(session).SetMembers(channelGroupId, new Guid[0]);
      session.Session.Delete(session.Session.Get<ChannelGroup>(channelGroupId));
      session.Session.Flush();
      if (deleteOrphanedChannels)
      {
        foreach (Guid channelId in channelIds)
        {
          if (new ChannelGroupsForChannelQuery(session).GetChannelGroups(channelId, false).Count == 0)
          {
            ChannelRemover.Remove(session, channelId, deleteOrphanedGuideChannels);
          }
        }
      }
      session.Commit();
    }
  }
}
