using System;
using System.Diagnostics;
using BelveNo.Common.Threading;
using BelveNo.DataContracts;

namespace BelveNo.Recorders.Common
{
    /// <summary>
    /// Records one program: prepares, starts at the start time, and stops at the stop time or when
    /// stopped (abort).
    /// </summary>
    public abstract class RecordingThreadBase : WorkerThread
    {
        protected RecordingThreadBase(Guid recorderTunerId, string serverHostName, int tcpPort, CardChannelAllocation channelAllocation,
            DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, bool okToRenameRecordedFiles)
            : base("Recording " + recordingProgram.CreateProgramTitle())
        {
            this.RecorderTunerId = recorderTunerId;
            this.ServerHostName = serverHostName;
            this.TcpPort = tcpPort;
            this.ChannelAllocation = channelAllocation;
            this.StartTimeUtc = startTimeUtc;
            this.StopTimeUtc = stopTimeUtc;
            this.RecordingProgram = recordingProgram;
            this.OkToRenameRecordedFiles = okToRenameRecordedFiles;
        }

        public Guid RecorderTunerId { get; private set; }

        public string ServerHostName { get; private set; }

        public int TcpPort { get; private set; }

        public CardChannelAllocation ChannelAllocation { get; private set; }

        public DateTime StartTimeUtc { get; private set; }

        public DateTime StopTimeUtc { get; set; }

        public UpcomingProgram RecordingProgram { get; private set; }

        public bool OkToRenameRecordedFiles { get; private set; }

        public bool UsedSuggestedBaseFileName { get; protected set; }

        public string RecordingFileName { get; private set; }

        public bool IsFinished { get; private set; }

        protected abstract bool OnPrepareRecording(ref string errorMessage);

        protected abstract string OnStartRecording(ref string errorMessage);

        protected abstract bool OnStopRecording(bool abort);

        protected abstract void OnError();

        protected abstract void OnWriteLog(TraceEventType severity, string message);

        protected override void Run()
        {
            string errorMessage = null;
            try
            {
                if (OnPrepareRecording(ref errorMessage) && !WaitUntil(this.StartTimeUtc))
                {
                    this.RecordingFileName = OnStartRecording(ref errorMessage);
                    if (this.RecordingFileName != null)
                    {
                        OnWriteLog(TraceEventType.Information, "Recording " + this.RecordingProgram.CreateProgramTitle() + " to " + this.RecordingFileName);
                        bool abort = WaitUntil(this.StopTimeUtc);
                        OnStopRecording(abort);
                    }
                }
                if (errorMessage != null)
                {
                    OnWriteLog(TraceEventType.Error, errorMessage);
                }
            }
            catch (Exception ex)
            {
                OnWriteLog(TraceEventType.Error, ex.ToString());
                OnError();
            }
            this.IsFinished = true;
        }

        // True when the thread was stopped before the time came.
        private bool WaitUntil(DateTime timeUtc)
        {
            while (DateTime.UtcNow < timeUtc)
            {
                if (this.StopThreadEvent.WaitOne(TimeSpan.FromSeconds(Math.Min(1, (timeUtc - DateTime.UtcNow).TotalSeconds))))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
