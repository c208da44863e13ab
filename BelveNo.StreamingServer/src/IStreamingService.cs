using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.StreamingServer.DataContracts;

namespace BelveNo.StreamingServer.ServiceContracts
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IStreamingService
    {
        [OperationContract]
        int Ping(int requestedApiVersion);

        [OperationContract]
        int GetProcessId();

        [OperationContract]
        void RegisterApplication(string applicationName);

        [OperationContract]
        void UnregisterApplication(string applicationName);

        [OperationContract]
        void Quit();

        [OperationContract]
        void Start();

        [OperationContract]
        void Stop();

        [OperationContract]
        bool IsReadyForStreaming();

        [OperationContract]
        String AddStream(String filePath, String rtspUrlSuffix);

        [OperationContract]
        void RemoveStream(String rtspUrl);

        [OperationContract]
        IList<ActiveStreamInfo> GetActiveStreams();
    }
}
