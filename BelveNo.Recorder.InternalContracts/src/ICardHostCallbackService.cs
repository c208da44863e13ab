/*
 * WCF contract that a card, identified by its Guid, uses to send heartbeats, grabbed EPG channels
 * and failed grabs.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.InternalContracts
{
  [ServiceContract(Namespace = "http://www.belveno.com")]
  public interface ICardHostCallbackService
  {
    /// <summary>
    /// One-way calls return without a reply, so the caller gets no result or fault back.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void Heartbeat(Guid cardId);

    [OperationContract(IsOneWay = true)]
    void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels);

    [OperationContract(IsOneWay = true)]
    void CouldNotGrabEpgOnService(Guid cardId, Guid channelId);

    /// <summary>
    /// Request-reply, so the service, its satellite and settings come back together.
    /// </summary>
    [OperationContract]
    Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings);

    [OperationContract]
    EpgSettings GetEpgSettings();
  }
}
