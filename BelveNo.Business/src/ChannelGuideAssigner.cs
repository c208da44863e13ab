/*
 * Points an existing channel at a different guide channel by loading it by id, overwriting only
 * its guide channel id and handing it to the session's Update.
 */
using System;

using BelveNo.BusinessEntities;
using Channel = BelveNo.BusinessEntities.Channel;
using BelveNo.DataContracts;

internal sealed partial class ChannelGuideAssigner : ServiceBase
{
	public void SetGuideChannel(Guid channelId, Guid guideChannelId)
	{
		Channel channel = new ChannelByIdQuery(this.GetContext()).GetChannel(channelId);
		// An unknown channel id throws instead of creating a channel.
		if (channel == null)
		{
			throw new BelveNoException(StringLookup.Get(-2013744490) + channelId.ToString());
		}
		channel.GuideChannelId = guideChannelId;
		this.GetSession().Update(channel);
	}
}
