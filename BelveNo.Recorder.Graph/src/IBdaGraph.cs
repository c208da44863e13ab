using System;
using System.Collections.Generic;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    public interface IBdaGraph : IDisposable
    {
        void Initialize(IStreamProcessorCallback callback, Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices);

        bool Tune(Satellite satellite, ITransponder transponder, ITuning tuning);

        void RunGraph();
        void PauseGraph();
        void StopGraph();
        void IdleGraph();

        bool WaitForSignalLock();
        bool SignalLocked { get; }
        int SignalQuality { get; }
        int SignalStrength { get; }

        BdaGraphState GraphState { get; }
        bool PauseGraphWhenIdle { get; }
        ITuning CurrentServiceTuning { get; }
        Satellite CurrentSatellite { get; }

        void SetPidFilter(IList<int> pids);

        void InitializeDecodingPrograms(Service service, ITuning tuning, List<ActiveCardStream> activeStreams);
        void OnServiceStreamStarted(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams);
        void OnServiceStreamStopped(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams);
        void OnServiceStreamUpdated(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams);
    }
}
