using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.CardContract
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    [ServiceKnownType(typeof(DvbSTransponder))]
    [ServiceKnownType(typeof(DvbCTransponder))]
    [ServiceKnownType(typeof(DvbTTransponder))]
    [ServiceKnownType(typeof(AtscTransponder))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    public interface ICardService
    {
        [OperationContract]
        void Initialize(Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph);

        [OperationContract]
        void Quit();

        [OperationContract]
        CardError StartScanning();

        [OperationContract]
        CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset,
            out IList<Service> services, out Int32 signalQuality, out Int32 signalStrength);

        [OperationContract]
        CardError StopScanning();

        [OperationContract]
        CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream);

        [OperationContract]
        CardError StartRecording(Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream);

        [OperationContract]
        CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode, String timeshiftFolder, out CardLiveStream cardStream);

        [OperationContract]
        CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite);

        [OperationContract]
        CardError StopStream(Guid cardStreamId);

        [OperationContract]
        CardError GetSignalQuality(out Int32 quality, out Int32 strength);

        [OperationContract]
        void AbortEpgGrabbing();

        [OperationContract]
        void StopRecordingIfStillRunning(Guid cardStreamId);

        [OperationContract]
        void StopLiveStreamIfNotKeptAlive(Guid cardStreamId);

        [OperationContract]
        void StartEpgGrabbingOnIdle(Service service, Satellite satellite, String epgCountry, String[] epgLanguages);

        [OperationContract]
        void ActiveStreamUpdated(Guid cardStreamId);
    }
}
