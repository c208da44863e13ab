using System;
using System.Collections.Generic;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Business.Components
{
    /// <summary>
    /// Drives the card host processes of the configured cards.
    /// </summary>
    public interface ICardController
    {
        IList<Card> Cards { get; }

        IList<Card> EnabledCards { get; }

        void InvalidateCards();

        CardError StartScanning(Guid cardId);

        CardError ScanTransponder(Guid cardId, Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out IList<Service> services, out int signalQuality, out int signalStrength);

        CardError StopScanning(Guid cardId);

        CardError StartTransponderDump(Guid cardId, Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream);

        CardError StartRecording(Guid cardId, Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream);

        CardError StartLiveStream(Guid cardId, Service service, Satellite satellite, LiveStreamMode mode, string timeshiftFolder, out CardLiveStream cardStream);

        CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite);

        CardError KeepStreamAlive(Guid cardId, Guid cardStreamId);

        CardError StopStream(Guid cardId, Guid cardStreamId);

        CardError GetSignalQuality(Guid cardId, out int quality, out int strength);

        bool IsStreamActive(Guid cardId, Guid cardStreamId);

        IList<CardStream> GetActiveStreams(Guid cardId);

        Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings);

        EpgSettings GetEpgSettings();

        void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId);

        void Heartbeat(Guid cardId);

        void Shutdown();

        void CheckHeartbeats(DateTime healthyHeartbeatTime);
    }
}
