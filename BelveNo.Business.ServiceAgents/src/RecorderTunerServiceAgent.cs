using System;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;

namespace BelveNo.Business.ServiceAgents
{
  /// <summary>
  /// Thin client for IRecorderTunerService: each member forwards its arguments unchanged to the WCF
  /// proxy from ServiceAgentBase and returns its result as is, so validation, null handling and
  /// faults all come from the remote side or the channel, not from this class.
  /// </summary>
  public class RecorderTunerServiceAgent : ServiceAgentBase<IRecorderTunerService>, IRecorderTunerService
  {
    /// <summary>
    /// Only the service URL is taken here; the two other base arguments are always passed as null.
    /// </summary>
    public RecorderTunerServiceAgent (string serviceUrl)
      : base(serviceUrl, null, null)
    { }

    /// <summary>
    /// Is the recorder tuner present and running?
    /// </summary>
    /// <returns></returns>
    public int Ping()
    {
      // Every call here goes over the network, so an unreachable tuner shows up as a communication
      // exception rather than a return value.
      return this.Proxy.Ping();
    }

    /// <summary>
    /// Initializes the RecorderTuner.
    /// </summary>
    public void Initialize(Guid recorderTunerId, string serverHostName, int tcpPort)
    {
      this.Proxy.Initialize(recorderTunerId, serverHostName, tcpPort);
    }

    /// <summary>
    /// Allocate the card for an upcoming recording.
    /// </summary>
    /// <param name="channel">The channel to get allocation for.</param>
    /// <param name="alreadyAllocated">Reserved allocations.</param>
    /// <param name="useReversePriority">Use the reverse priority of the cards.</param>
    /// <returns>The allocated card's id, or null if there are no free cards available.</returns>
    public string AllocateCard(Channel channel, CardChannelAllocation[] alreadyAllocated, bool useReversePriority)
    {
      // A null return means no free card; callers check for it before building the allocation that
      // StartRecording or TuneLiveStream take.
      return this.Proxy.AllocateCard(channel, alreadyAllocated, useReversePriority);
    }

    /// <summary>
    /// Starts a recording.
    /// </summary>
    /// <param name="channelAllocation">Allocation from the server.</param>
    /// <param name="startTimeUtc">UTC start-time of the recording.</param>
    /// <param name="stopTimeUtc">UTC stop-time of the recording.</param>
    /// <param name="recordingProgram">The program to record.</param>
    /// <param name="suggestedBaseFileName">Suggested base-filename without path, from the configuration.</param>
    /// <returns></returns>
    public bool StartRecording(string serverHostName, int tcpPort, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName)
    {
      // The host name and TCP port go with each start and abort call, so the tuner can reach back
      // to the server that scheduled this recording.
      return this.Proxy.StartRecording(serverHostName, tcpPort, channelAllocation, startTimeUtc, stopTimeUtc, recordingProgram, suggestedBaseFileName);
    }

    /// <summary>
    /// Validates the current recording on this tuner, and updates the end-time if all is well.
    /// </summary>
    /// <param name="channelAllocation">Allocation.</param>
    /// <param name="recordingProgram">The program to validate.</param>
    /// <param name="stopTimeUtc">UTC stop time of the recording.</param>
    /// <returns></returns>
    public bool ValidateAndUpdateRecording(CardChannelAllocation channelAllocation, UpcomingProgram recordingProgram, DateTime stopTimeUtc)
    {
      // A false result means the recording on this tuner did not validate; the new stop time is
      // only applied when it succeeds.
      return this.Proxy.ValidateAndUpdateRecording(channelAllocation, recordingProgram, stopTimeUtc);
    }

    /// <summary>
    /// Stops the current recording.
    /// </summary>
    /// <param name="recordingProgram">The program that was recorded.</param>
    /// <returns></returns>
    public bool AbortRecording(string serverHostName, int tcpPort, UpcomingProgram recordingProgram)
    {
      return this.Proxy.AbortRecording(serverHostName, tcpPort, recordingProgram);
    }

    /// <summary>
    /// Gets all recording share formats that are supported by this recoder tuner.
    /// </summary>
    /// <returns></returns>
    public string[] GetRecordingShares()
    {
      return this.Proxy.GetRecordingShares();
    }

    /// <summary>
    /// Gets all timeshift share formats that are supported by this recoder tuner.
    /// </summary>
    /// <returns></returns>
    public string[] GetTimeshiftShares()
    {
      return this.Proxy.GetTimeshiftShares();
    }

    /// <summary>
    /// Tunes a channel for live streaming.
    /// </summary>
    /// <param name="channel">The channel to capture.</param>
    /// <param name="upcomingRecordingAllocation">Allocation from the server, if there is an upcoming recording for this recorder tuner.</param>
    /// <param name="liveStream">The live stream with status details for further interaction with this live stream, or null if the channel is locked by an upcoming recording.</param>
    /// <returns>The result of the tuning attempt.</returns>
    public LiveStreamResult TuneLiveStream(Channel channel, CardChannelAllocation upcomingRecordingAllocation, ref LiveStream liveStream)
    {
      // The ref argument travels both ways: whatever liveStream the caller passes in is sent to
      // the service, and on return the variable holds the service's value, which may be null when
      // an upcoming recording has the channel locked. Callers must read the returned
      // LiveStreamResult together with that value.
      return this.Proxy.TuneLiveStream(channel, upcomingRecordingAllocation, ref liveStream);
    }

    /// <summary>
    /// Stops the client from keeping a live stream alive.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    public void StopLiveStream(LiveStream liveStream)
    {
      this.Proxy.StopLiveStream(liveStream);
    }

    /// <summary>
    /// Gets all active live streams.
    /// </summary>
    /// <returns></returns>
    public LiveStream[] GetLiveStreams()
    {
      return this.Proxy.GetLiveStreams();
    }

    /// <summary>
    /// Keeps the live stream alive, so that the server knows that a client is still interested.
    /// </summary>
    /// <param name="liveStream">The live stream to keep alive.</param>
    /// <returns>True if the stream is still active, false if the stream is no longer found.</returns>
    public bool KeepLiveStreamAlive(LiveStream liveStream)
    {
      // A false result means the stream is gone on the tuner side; keeping the same LiveStream
      // after that has no effect there.
      return this.Proxy.KeepLiveStreamAlive(liveStream);
    }

    /// <summary>
    /// Gets the live state of the requested channels.
    /// </summary>
    /// <param name="channels">The channels to get the state for.</param>
    /// <param name="liveStream">Optional paramater: the live stream, so that information for the live-stream's channel and program are included.</param>
    /// <returns>The state of the channels.</returns>
    public ChannelLiveState[] GetChannelsLiveState(Channel[] channels, LiveStream liveStream)
    {
      // liveStream may be null, in which case no extra details for a live stream's channel and
      // program are returned.
      return this.Proxy.GetChannelsLiveState(channels, liveStream);
    }

    /// <summary>
    /// Gets the tuning details for a live stream.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    /// <returns>Full tuning details, or null when the stream was not found.</returns>
    public BelveNo.DataContracts.Tuning.ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream)
    {
      // Returns null when the stream is not found, so the result needs a null check before use.
      return this.Proxy.GetLiveStreamTuningDetails(liveStream);
    }

    /// <summary>
    /// Checks if the active live stream has a teletext data.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    /// <returns></returns>
    public bool HasTeletext(LiveStream liveStream)
    {
      return this.Proxy.HasTeletext(liveStream);
    }

    /// <summary>
    /// Starts grabbing teletext for the specified live stream.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    public void StartGrabbingTeletext(LiveStream liveStream)
    {
      this.Proxy.StartGrabbingTeletext(liveStream);
    }

    /// <summary>
    /// Stops grabbing teletext for the specified live stream.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    public void StopGrabbingTeletext(LiveStream liveStream)
    {
      this.Proxy.StopGrabbingTeletext(liveStream);
    }

    /// <summary>
    /// Checks if teletext is being grabbed for the specified live stream.
    /// </summary>
    /// <param name="liveStream">The live stream.</param>
    /// <returns></returns>
    public bool IsGrabbingTeletext(LiveStream liveStream)
    {
      return this.Proxy.IsGrabbingTeletext(liveStream);
    }

    /// <summary>
    /// Gets the teletext page bytes.
    /// </summary>
    /// <param name="liveStream">The live-stream.</param>
    /// <param name="pageNumber">The teletext page number to get the bytes for.</param>
    /// <param name="subPageNumber">The teletext sub-page number.</param>
    /// <param name="subPageCount">On return, the amount of sub-pages for this page number.</param>
    /// <returns>The teletext page bytes.</returns>
    public byte[] GetTeletextPageBytes(LiveStream liveStream, int pageNumber, int subPageNumber, out int subPageCount)
    {
      // subPageCount is an out value filled from the service reply; it is only meaningful when the
      // call returns normally, since a fault leaves the caller with the exception instead.
      return this.Proxy.GetTeletextPageBytes(liveStream, pageNumber, subPageNumber, out subPageCount);
    }
  }
}
