using System;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;

namespace BelveNo.ServiceAgents
{
    public class SchedulerServiceAgent : ServiceAgentBase<ISchedulerService>
    {
        public SchedulerServiceAgent()
            : base("SchedulerService")
        {
        }

        public Channel[] GetChannelsInGroup(Guid channelGroupId, bool visibleOnly)
        {
            return this.Proxy.GetChannelsInGroup(channelGroupId, visibleOnly);
        }

        public ChannelGroup[] GetAllChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return this.Proxy.GetAllChannelGroups(channelType, visibleOnly);
        }

        public Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName)
        {
            return this.Proxy.EnsureChannel(channelType, displayName, channelGroupName);
        }

        public Channel GetChannelById(Guid channelId)
        {
            return this.Proxy.GetChannelById(channelId);
        }

        public void AttachChannelToGuide(Guid channelId, Guid guideChannelId)
        {
            this.Proxy.AttachChannelToGuide(channelId, guideChannelId);
        }
    }
}
