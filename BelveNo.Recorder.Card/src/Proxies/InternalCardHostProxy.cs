/*
 * Two REST clients built on RestProxyBase. InternalCardHostProxy sends stream and EPG commands to
 * the card host. CardCallbackProxy reports heartbeats and grabbed EPG data to the recorder, and
 * asks it for the next service to grab and for EPG settings. Each method builds one request from
 * an HTTP verb and a route template whose placeholders take the Guid arguments, adds an
 * anonymous-object body where needed, and runs it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Card.Proxies
{
  public class InternalCardHostProxy : RestProxyBase
  {
    #region ctor/dtor

    public InternalCardHostProxy(string cardHostBaseUrl)
      : base(cardHostBaseUrl)
    {
    }

    #endregion

    public void StopRecordingIfStillRunning(Guid cardStreamId)
    {
      var request = NewRequest(HttpMethod.Put, "Streams/Recording/{0}/StopIfStillRunning", cardStreamId);
      // The value from ExecuteAsync is discarded, so callers get no response or status from this
      // call.
      ExecuteAsync(request);
    }

    public void StopLiveStreamIfNotKeptAlive(Guid cardStreamId)
    {
      var request = NewRequest(HttpMethod.Put, "Streams/Live/{0}/StopIfNotKeptAlive", cardStreamId);
      ExecuteAsync(request);
    }

    public void StartEpgGrabbingOnIdle(Service service, Satellite satellite, string epgCountry, string[] epgLanguages)
    {
      var request = NewRequest(HttpMethod.Post, "Epg/StartGrabbingOnIdle");
      // The anonymous body groups the service, satellite, EPG country and languages under
      // lower-case names.
      request.AddBody(new { service = service, satellite = satellite, epgCountry = epgCountry, epgLanguages = epgLanguages });
      ExecuteAsync(request);
    }

    public void ActiveStreamUpdated(Guid cardStreamId)
    {
      var request = NewRequest(HttpMethod.Put, "Streams/{0}/Updated", cardStreamId);
      ExecuteAsync(request);
    }
  }

  public class CardCallbackProxy : RestProxyBase
  {
    #region ctor/dtor

    public CardCallbackProxy(string recorderBaseUrl)
      : base(recorderBaseUrl)
    {
    }

    #endregion

    #region Helper classes

    /// <summary>
    /// Pairs a call result with a CardError. Like the other helper classes, its property names are
    /// lower case.
    /// </summary>
    private class StreamResult<T>
    {
      public T result { get; set; }
      public CardError error { get; set; }
    }

    private class ScanTransponderResult
    {
      public CardError error { get; set; }
      public int signalQuality { get; set; }
      public int signalStrength { get; set; }
      public List<Service> newServices { get; set; }
      public List<Service> updatedServices { get; set; }
    }

    private class GetServicesByCardMappingFilterResult
    {
      public List<ServiceSummary> result { get; set; }
      public int totalResultsCount { get; set; }
    }

    private class GetNextServiceToGrabEpgResult
    {
      public Service service { get; set; }
      public Satellite satellite { get; set; }
      public EpgSettings settings { get; set; }
    }

    #endregion

    public void Heartbeat(Guid cardId)
    {
      var request = NewRequest(HttpMethod.Put, "Callback/Heartbeat/{0}", cardId);
      ExecuteAsync(request);
    }

    public void OnEpgGrabbed(Guid cardId, List<EpgChannel> epgChannels)
    {
      var request = NewRequest(HttpMethod.Put, "Callback/Epg/OnGrabbed/{0}", cardId);
      request.AddBody(new { epgChannels = epgChannels });
      ExecuteAsync(request);
    }

    public void CouldNotGrabEpgOnService(Guid cardId, Guid serviceId)
    {
      // Both the card id and the service id go into the route, in that order.
      var request = NewRequest(HttpMethod.Put, "Callback/Epg/CouldNotGrabService/{0}/{1}", cardId, serviceId);
      ExecuteAsync(request);
    }

    public Service GetNextServiceToGrabEpg(Guid cardId, out Satellite satellite, out EpgSettings settings)
    {
      var request = NewRequest(HttpMethod.Get, "Callback/Epg/NextServiceToGrab/{0}", cardId);
      // One GET fills all three values. The satellite and settings come back through out
      // parameters beside the returned service.
      var result = Execute<GetNextServiceToGrabEpgResult>(request);
      satellite = result.satellite;
      settings = result.settings;
      return result.service;
    }

    public EpgSettings GetEpgSettings()
    {
      var request = NewRequest(HttpMethod.Get, "Callback/Epg/Settings");
      return Execute<EpgSettings>(request, true);
    }
  }
}
