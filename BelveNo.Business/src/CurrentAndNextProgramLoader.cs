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

  public List<CurrentAndNextProgram> GetCurrentAndNextPrograms(Guid recordingServiceId, bool forRecordingOnly, bool doStationUpdate,
                                                               LiveStream liveStream)
  {
    // Channels are loaded first so the guide lookup only covers channels of this recording
    // service, optionally limited to those used for recording.
    List<Channel> channels = new ChannelRepository(GetContext()).GetFullChannelsForRecordingService(recordingServiceId, forRecordingOnly);
    return new GuideRepository(GetContext()).GetCurrentProgramsForChannels(channels, doStationUpdate, liveStream);
  }
} // end class
