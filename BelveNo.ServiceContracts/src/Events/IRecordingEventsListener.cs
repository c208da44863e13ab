using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts.Events
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IRecordingEventsListener
    {
        [OperationContract(IsOneWay = true)]
        void RecordingStarted(Recording recording);

        [OperationContract(IsOneWay = true)]
        void RecordingEnded(Recording recording);

        [OperationContract(IsOneWay = true)]
        void ActiveRecordingsChanged();

        [OperationContract(IsOneWay = true)]
        void LiveStreamStarted(LiveStream liveStream);

        [OperationContract(IsOneWay = true)]
        void LiveStreamTuned(LiveStream liveStream);

        [OperationContract(IsOneWay = true)]
        void LiveStreamEnded(LiveStream liveStream);

        [OperationContract(IsOneWay = true)]
        void LiveStreamAborted(LiveStream abortedStream, LiveStreamAbortReason reason, UpcomingProgram program);
    }
}
