using System;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Components
{
	/// <summary>
	/// Interface that provides the next EPG channel to query.
	/// </summary>
	public interface IEpgChannelsProvider
	{

    /// <summary>
    /// Do not supply any channels to the clients any more, because the list of services retrieved for EPG grabbing has changed.
    /// </summary>
    void ClearCache();

    /// <summary>
    /// Gets the next service for which to grab the EPG.
    /// </summary>
    /// <param name="cardId">The card to grab the EPG with.</param>
    /// <param name="cardType">Type of the card.</param>
    /// <param name="satellite">Information about the satellite the service is on (for DVB recorders only).</param>
    /// <returns>
    /// The service.
    /// </returns>
    Service GetNextServiceToGrabEpg(Guid cardId, CardType cardType, out Satellite satellite);

    /// <summary>
    /// Called if it was not possible to grab any EPG on a certain service, so we don't keep retrying all the time...
    /// </summary>
    /// <param name="cardId">The card to grab the EPG with.</param>
    /// <param name="cardType">Type of the card.</param>
    /// <param name="serviceId">The service identifier.</param>
    void CouldNotGrabEpgOnService(Guid cardId, CardType cardType, Guid serviceId);

  }
}
