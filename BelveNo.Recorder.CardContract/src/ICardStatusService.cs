using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.CardContract
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    [ServiceKnownType(typeof(CardDumpStream))]
    [ServiceKnownType(typeof(CardRecordingStream))]
    [ServiceKnownType(typeof(CardLiveStream))]
    [ServiceKnownType(typeof(CardEpgStream))]
    [ServiceKnownType(typeof(DvbSTuning))]
    [ServiceKnownType(typeof(DvbCTuning))]
    [ServiceKnownType(typeof(DvbTTuning))]
    [ServiceKnownType(typeof(AtscTuning))]
    public interface ICardStatusService
    {
        [OperationContract]
        int Ping();

        [OperationContract]
        bool KeepStreamAlive(Guid cardStreamId);

        [OperationContract]
        bool IsStreamActive(Guid cardStreamId);

        [OperationContract]
        IList<CardStream> GetActiveStreams();
    }
}
