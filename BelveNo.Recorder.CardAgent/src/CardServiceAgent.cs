/*
 * Implements ICardService as a thin client that forwards each call to the Proxy supplied by
 * NamedPipeServiceAgentBase<ICardService>. Callers work against the same interface the proxy
 * exposes. Every method passes its arguments straight through, including out and ref parameters,
 * and returns the proxy's CardError or nothing. This class holds no state of its own; the
 * connection comes from the service URL handed to the base class.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.Aspects;
using BelveNo.Recorder.CardContract;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.InternalAgents;

namespace BelveNo.Recorder.CardAgent
{
  public class CardServiceAgent
    : NamedPipeServiceAgentBase<ICardService>, ICardService
  {
    /// <summary>
    /// The URL goes only to the base class, which owns Proxy; nothing else is stored here.
    /// </summary>
    public CardServiceAgent(String serviceUrl)
      : base(serviceUrl)
    {
    }

    /// <summary>
    /// Every public method in this class carries ServiceAgentMethod and consists of a single Proxy
    /// call with the same arguments.
    /// </summary>
    [ServiceAgentMethod]
    public void Initialize(Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
    {
      Proxy.Initialize(card, settings, allDevices, useVirtualGraph);
    }

    [ServiceAgentMethod]
    public void Quit()
    {
      Proxy.Quit();
    }

    [ServiceAgentMethod]
    public CardError StartScanning()
    {
      return Proxy.StartScanning();
    }

    /// <summary>
    /// The out values for services, signalQuality and signalStrength are whatever the proxy call
    /// assigns. The returned CardError is passed back unchanged, so callers must check it
    /// themselves.
    /// </summary>
    [ServiceAgentMethod]
    public CardError ScanTransponder(Satellite satellite, ITransponder transponder, ScanTransponderMode mode,
                                     int frequencyOffset, out IList<Service> services, out Int32 signalQuality,
                                     out Int32 signalStrength)
    {
      return Proxy.ScanTransponder(satellite, transponder, mode, frequencyOffset, out services, out signalQuality,
                                   out signalStrength);
    }

    [ServiceAgentMethod]
    public CardError StopScanning()
    {
      return Proxy.StopScanning();
    }

    [ServiceAgentMethod]
    public CardError StartTransponderDump(Service service, Satellite satellite, string dumpFolder, int maximumDurationSeconds, out CardDumpStream cardStream)
    {
      return Proxy.StartTransponderDump(service, satellite, dumpFolder, maximumDurationSeconds, out cardStream);
    }

    [ServiceAgentMethod]
    public CardError StartRecording(Service service, Satellite satellite, string filePath, int maximumDurationSeconds, bool skipDecoding, out CardRecordingStream cardStream)
    {
      return Proxy.StartRecording(service, satellite, filePath, maximumDurationSeconds, skipDecoding, out cardStream);
    }

    [ServiceAgentMethod]
    public CardError StartLiveStream(Service service, Satellite satellite, LiveStreamMode mode, String timeshiftFolder, out CardLiveStream cardStream)
    {
      return Proxy.StartLiveStream(service, satellite, mode, timeshiftFolder, out cardStream);
    }

    /// <summary>
    /// cardStream is passed by ref so the proxy's call can replace the caller's stream object after
    /// retuning to another service.
    /// </summary>
    [ServiceAgentMethod]
    public CardError TuneLiveStream(ref CardLiveStream cardStream, Service service, Satellite satellite)
    {
      return Proxy.TuneLiveStream(ref cardStream, service, satellite);
    }

    /// <summary>
    /// Streams are addressed by their Guid here and in the other methods taking cardStreamId, not
    /// by the stream objects returned from the Start methods.
    /// </summary>
    [ServiceAgentMethod]
    public CardError StopStream(Guid cardStreamId)
    {
      return Proxy.StopStream(cardStreamId);
    }

    [ServiceAgentMethod]
    public CardError GetSignalQuality(out Int32 quality, out Int32 strength)
    {
      return Proxy.GetSignalQuality(out quality, out strength);
    }

    /// <summary>
    /// This method and the ones after it return void, so no CardError reaches the caller from them.
    /// </summary>
    [ServiceAgentMethod]
    public void AbortEpgGrabbing()
    {
      Proxy.AbortEpgGrabbing();
    }

    [ServiceAgentMethod]
    public void StopRecordingIfStillRunning(Guid cardStreamId)
    {
      Proxy.StopRecordingIfStillRunning(cardStreamId);
    }

    [ServiceAgentMethod]
    public void StopLiveStreamIfNotKeptAlive(Guid cardStreamId)
    {
      Proxy.StopLiveStreamIfNotKeptAlive(cardStreamId);
    }

    [ServiceAgentMethod]
    public void StartEpgGrabbingOnIdle(Service service, Satellite satellite, String epgCountry, String[] epgLanguages)
    {
      Proxy.StartEpgGrabbingOnIdle(service, satellite, epgCountry, epgLanguages);
    }

    [ServiceAgentMethod]
    public void ActiveStreamUpdated(Guid cardStreamId)
    {
      Proxy.ActiveStreamUpdated(cardStreamId);
    }
  }
}
