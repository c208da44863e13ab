using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using Channel = BelveNo.BusinessEntities.Channel;

internal sealed class CurrentAndNextProgramLoader : ServiceBase
{
  public CurrentAndNextProgramLoader(ISessionContext context)
    : base(context)
  {
  }

  public List<CurrentAndNextProgram> GetCurrentAndNextPrograms(Guid channelGroupId, bool visibleOnly, bool includeLiveState,
                                                               LiveStream liveStream)
  {
    // Channels are loaded first so the guide lookup only covers channels of this group,
    // optionally limited to the visible ones.
    List<Channel> channels = new ChannelRepository(GetContext()).GetFullChannelsForRecordingService(channelGroupId, visibleOnly);
    return new GuideRepository(GetContext()).GetCurrentProgramsForChannels(channels, includeLiveState, liveStream);
  }
} // end class
