using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelveNo.Recorder.DataContracts;
using System.Net.Http.Headers;

namespace BelveNo.Recorder.ServiceProxy
{
  public partial class RecorderAdminProxy : RestProxyBase
  {
    #region Satellite Config management

    /// <summary>
    /// Get the transponders for the supplied satellite.
    /// </summary>
    public async Task<List<ITransponder>> GetTransponders(Satellite satellite)
    {
      // A null satellite throws NullReferenceException here, before any request is sent.
      using (var request = NewRequest(HttpMethod.Get, "Tuning/Satellite/{0}/Transponders", satellite.OrbitalPosition))
      {
        // The await stays inside the using block, so the request is disposed only after the reply
        // has been read. ConfigureAwait(false) keeps the continuation off the caller's context, so
        // a UI caller blocking on the task does not deadlock. Every call in this class follows the
        // same pattern.
        return await this.ExecuteResultAsync<List<ITransponder>>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Get the transponders for a region of for example DVB-T2.
    /// </summary>
    /// <param name="cardType">Card type</param>
    /// <param name="regionId">Region id</param>
    public async Task<List<ITransponder>> GetTransponders(CardType cardType, int regionId)
    {
      using (var request = NewRequest(HttpMethod.Get, "Tuning/Region/{0}/{1}/Transponders", cardType, regionId))
      {
        return await this.ExecuteResultAsync<List<ITransponder>>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Get the available satellite configurations.
    /// </summary>
    public async Task<List<SatelliteConfig>> GetSatelliteConfigs()
    {
      using (var request = NewRequest(HttpMethod.Get, "Tuning/SatelliteConfigs"))
      {
        return await this.ExecuteResultAsync<List<SatelliteConfig>>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Get the available LNB types.
    /// </summary>
    public async Task<List<LnbType>> GetLnbTypes()
    {
      using (var request = NewRequest(HttpMethod.Get, "Tuning/LnbTypes"))
      {
        return await this.ExecuteResultAsync<List<LnbType>>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Start a scan on the card.
    /// </summary>
    /// <param name="cardId">Card id</param>
    public async Task<CardError> StartScan(Guid cardId)
    {
      // The returned CardError reports whether the card accepted the start. Transponders are then
      // scanned one by one with ScanTransponder, and StopScan ends the scan.
      using (var request = NewRequest(HttpMethod.Post, "Tuning/Card/{0}/StartScan", cardId))
      {
        return await this.ExecuteResultAsync<CardError>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Scan the passed transponder, optionally with a frequency offset.
    /// </summary>
    /// <param name="cardId">Card id</param>
    /// <param name="transponder">Transponder information</param>
    /// <param name="mode">Scan mode</param>
    /// <param name="frequencyOffset">Frequency offset</param>
    public async Task<ScanTransponderResult> ScanTransponder(Guid cardId, ITransponder transponder, ScanTransponderMode mode, Int32 frequencyOffset)
    {
      using (var request = NewRequest(HttpMethod.Post, "Tuning/Card/{0}/ScanTransponder", cardId))
      {
        // The property names of this anonymous object are the names sent in the body, so renaming
        // them changes what the service receives.
        request.AddBody(new { transponder = transponder, mode = mode, frequencyOffset = frequencyOffset });
        // Unlike the other calls, the reply is read as one whole object, because it carries the
        // card error, both service lists and the signal figures together. If it comes back null,
        // the field reads below throw NullReferenceException.
        InternalScanTransponderResult internalResult = await this.ExecuteAsync<InternalScanTransponderResult>(request).ConfigureAwait(false);

        // Don't let clients have to deal with internal classes.
        var result = new ScanTransponderResult();
        // The reply's result field maps to CardError.
        result.CardError = internalResult.result;
        result.NewServices = internalResult.newServices;
        result.UpdatedServices = internalResult.updatedServices;
        result.SignalQuality = internalResult.signalQuality;
        result.SignalStrength = internalResult.signalStrength;

        return result;
      }
    }

    /// <summary>
    /// End the current scan.
    /// </summary>
    /// <param name="cardId">Card id</param>
    public async Task<CardError> StopScan(Guid cardId)
    {
      using (var request = NewRequest(HttpMethod.Post, "Tuning/Card/{0}/StopScan", cardId))
      {
        return await this.ExecuteResultAsync<CardError>(request).ConfigureAwait(false);
      }
    }

    #endregion

    #region Service related calls

    /// <summary>
    /// Get a single service by its id.
    /// </summary>
    /// <param name="serviceId">Service id</param>
    public async Task<Service> GetService(Guid serviceId)
    {
      using (var request = NewRequest(HttpMethod.Get, "Service/{0}", serviceId))
      {
        return await this.ExecuteAsync<Service>(request).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Get the provider names of the available services of the various tuners.
    /// </summary>
    /// <param name="serviceType">Service type</param>
    /// <param name="cardType">Card type</param>
    /// <param name="encryptionFilter">Encryption filter</param>
    /// <param name="visibilityFilter">Visibility filter</param>
    public async Task<List<string>> GetAvailableServiceProviderNames(ServiceType serviceType, CardType cardType,
                                                                     EncryptionFilter encryptionFilter,
                                                                     VisibilityFilter visibilityFilter)
    {
      using (var request = NewRequest(HttpMethod.Get, "Service/Tuners/Services"))
      {
        AddCommonQueryParameters(request, serviceType, cardType);
        request.AddQueryParameter("encryptionFilter", encryptionFilter);
        request.AddQueryParameter("visibilityFilter", visibilityFilter);
        return await this.ExecuteResultAsync<List<string>>(request).ConfigureAwait(false);
      }
    }
    #endregion Service related calls

  }
}
