using System.Collections.Generic;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Components
{

  /// <summary>
  /// Interface that detects which cards are physically present.
  /// </summary>
  public interface ICardDetector
  {
    /// <summary>
    /// Detects the cards.
    /// </summary>
    /// <param name="configuredCards">Cards already detect during the last run.</param>
    /// <param name="newlyDetectedCards">Cards that were detected for the first time.</param>
    /// <param name="allDetectedDevices">All devices that were detected, whether they are or can be configured in a card.</param>
    /// <returns>
    /// A list of cards.
    /// </returns>
    List<Card> DetectCards(List<Card> configuredCards, List<Card> newlyDetectedCards, List<BdaDeviceInfo> allDetectedDevices);

  }
}
