using System;
using System.Diagnostics;
using System.Globalization;
using BelveNo.DataContracts;
using BelveNo.DataContracts.Tuning;
using BelveNo.ServiceContracts;

namespace BelveNo.Recorders.Common
{
    /// <summary>
    /// Base of a recorder-tuner service that records each program on a thread of its own. The
    /// recorder has no teletext grabber, so the teletext calls answer that there is none.
    /// </summary>
    public abstract class ThreadedRecorderTunerService<T> : IRecorderTunerService
        where T : RecordingThreadBase
    {
        private readonly RecordingThreadCollection<T> _recordingThreads = new RecordingThreadCollection<T>();

        protected abstract string Name { get; }

        protected Guid RecorderTunerId { get; private set; }

        protected RecordingThreadCollection<T> RecordingThreads
        {
            get { return _recordingThreads; }
        }

        protected abstract void OnWriteLog(TraceEventType severity, string message);

        protected void Log(TraceEventType severity, string format, params object[] args)
        {
            OnWriteLog(severity, args.Length == 0 ? format : String.Format(CultureInfo.InvariantCulture, format, args));
        }

        protected void Log(string format, params object[] args)
        {
            Log(TraceEventType.Information, format, args);
        }

        public virtual int Ping()
        {
            return 1;
        }

        public virtual void Initialize(Guid recorderTunerId, string serverHostName, int tcpPort)
        {
            this.RecorderTunerId = recorderTunerId;
            Log("{0} - initialized by {1}:{2}", this.Name, serverHostName, tcpPort);
        }

        public abstract string AllocateCard(Channel channel, CardChannelAllocation[] alreadyAllocated, bool useReversePriority);

        public abstract bool StartRecording(string serverHostName, int tcpPort, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName);

        public virtual bool ValidateAndUpdateRecording(CardChannelAllocation channelAllocation, UpcomingProgram recordingProgram, DateTime stopTimeUtc)
        {
            T thread = _recordingThreads.Find(recordingProgram);
            if (thread == null)
            {
                return false;
            }
            thread.StopTimeUtc = stopTimeUtc;
            return true;
        }

        public virtual bool AbortRecording(string serverHostName, int tcpPort, UpcomingProgram recordingProgram)
        {
            T thread = _recordingThreads.Find(recordingProgram);
            if (thread == null)
            {
                return false;
            }
            thread.Stop(false);
            return true;
        }

        public abstract string[] GetRecordingShares();

        public abstract string[] GetTimeshiftShares();

        public abstract LiveStreamResult TuneLiveStream(Channel channel, CardChannelAllocation upcomingRecordingAllocation, ref LiveStream liveStream);

        public abstract void StopLiveStream(LiveStream liveStream);

        public abstract LiveStream[] GetLiveStreams();

        public abstract bool KeepLiveStreamAlive(LiveStream liveStream);

        public abstract ChannelLiveState[] GetChannelsLiveState(Channel[] channels, LiveStream liveStream);

        public abstract ServiceTuning GetLiveStreamTuningDetails(LiveStream liveStream);

        public virtual bool HasTeletext(LiveStream liveStream)
        {
            return false;
        }

        public virtual void StartGrabbingTeletext(LiveStream liveStream)
        {
        }

        public virtual void StopGrabbingTeletext(LiveStream liveStream)
        {
        }

        public virtual bool IsGrabbingTeletext(LiveStream liveStream)
        {
            return false;
        }

        public virtual byte[] GetTeletextPageBytes(LiveStream liveStream, int pageNumber, int subPageNumber, out int subPageCount)
        {
            subPageCount = 0;
            return null;
        }
    }
}
