/*
 * Creates and saves a channel for a guide channel that has no channels yet, then puts it in a
 * group when a group name is given. If any channel already exists for that guide channel, the call
 * does nothing, and the display name and group are not applied.
 */
using System;
using System.Collections;

using BelveNo.BusinessEntities;
using Channel = BelveNo.BusinessEntities.Channel;
using BelveNo.DataContracts;

internal sealed partial class ChannelCreator : ServiceBase
{
	public void AddChannelIfMissing(Guid guideChannelId, ChannelType channelType, string displayName, string groupName)
	{
		IList channels = new GuideChannelQuery(this.GetContext()).GetChannelsForGuideChannel(guideChannelId);
		if (channels.Count == 0)
		{
			Channel channel = new Channel();
			channel.ChannelId = Guid.NewGuid();
			channel.GuideChannelId = guideChannelId;
			channel.ChannelType = channelType;
			channel.DisplayName = displayName;
			channel.VisibleInGuide = true;
			channel.Sequence = 0;
			this.GetSession().Save(channel);

			// A null or empty group name leaves the new channel without a group.
			if (!string.IsNullOrEmpty(groupName))
			{
				Guid channelGroupId = new ChannelIdentifierFactory(this.GetContext()).CreateIdentifier(channelType, groupName);
				new ChannelGroupAssigner(this.GetContext()).AddChannelToGroup(channel.ChannelId, channelGroupId);
			}
		}
	}
}
