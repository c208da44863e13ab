/*
 * Static helpers that pass channel and channel-group requests through to the scheduler service
 * agent. Each call creates its own agent and disposes of it when the call returns, so no agent is
 * kept between calls.
 */
using System;

using BelveNo.DataContracts;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.Business
{
  public static class CoreFacade
  {
    public static Channel[] GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
    {
      using (var caller = new SchedulerServiceAgent())
      {
        return caller.GetChannelsInGroup(channelGroupId, visibleOnly);
      }
    }

    public static ChannelGroup[] GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
    {
      using (var caller = new SchedulerServiceAgent())
      {
        return caller.GetAllChannelGroups(channelType, visibleOnly);
      }
    }

    /// <summary>
    /// Returns the Guid that the agent reports for the channel.
    /// </summary>
    public static Guid EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
    {
      using (var caller = new SchedulerServiceAgent())
      {
        return caller.EnsureChannel(channelType, displayName, channelGroupName);
      }
    }
  }
}
