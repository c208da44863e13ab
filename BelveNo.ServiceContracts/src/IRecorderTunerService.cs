using System;
using System.ServiceModel;
using BelveNo.DataContracts;
using BelveNo.DataContracts.Tuning;

namespace BelveNo.ServiceContracts
{
    /// <summary>
    /// The service each recorder tuner offers to the core services.
    /// </summary>
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IRecorderTunerService
    {
        [OperationContract]
        int Ping();

        [OperationContract]
        void Initialize(Guid recorderTunerId, string serverHostName, int tcpPort);

        [OperationContract]
        string AllocateCard(Channel channel, CardChannelAllocation[] alreadyAllocated, bool useReversePriority);

        [OperationContract]
        bool StartRecording(string serverHostName, int tcpPort, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName);

        [OperationContract]
        bool ValidateAndUpdateRecording(CardChannelAllocation channelAllocation, UpcomingProgram recordingProgram, DateTime stopTimeUtc);

        [OperationContract]
        bool AbortRecording(string serverHostName, int tcpPort, UpcomingProgram recordingProgram);

        [OperationContract]
        string[] GetRecordingShares();

        [OperationContract]
        string[] GetTimeshiftShares();

        [OperationContract]
        LiveStreamResult TuneLiveStream(Channel channel, CardChannelAllocation upcomingRecordingAllocation, ref LiveStream liveStream);

        [OperationContract]
        void StopLiveStream(LiveStream liveStream);

        [OperationContract]
        LiveStream[] GetLiveStreams();

        [OperationContract]
        bool KeepLiveStreamAlive(LiveStream liveStream);

        [OperationContract]
        ChannelLiveState[] GetChannelsLiveState(Channel[] channels, LiveStream liveStream);

        [OperationContract]
        ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream);

        [OperationContract]
        bool HasTeletext(LiveStream liveStream);

        [OperationContract]
        void StartGrabbingTeletext(LiveStream liveStream);

        [OperationContract]
        void StopGrabbingTeletext(LiveStream liveStream);

        [OperationContract]
        bool IsGrabbingTeletext(LiveStream liveStream);

        [OperationContract]
        byte[] GetTeletextPageBytes(LiveStream liveStream, int pageNumber, int subPageNumber, out int subPageCount);
    }
}
