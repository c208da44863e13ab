/*
 * Holds one cached lookup result: a service, the cards that can receive it, and an expiry time. It
 * returns the service's tuning for a card type, or null when no service was found.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.RecorderTuner
{
  internal class LinkedService
  {
    public Service Service { get; set; }
    public IList<Card> Cards { get; set; }
    public DateTime ExpirationTime { get; set; }

    public ITuning GetTuning(CardType cardType)
    {
      if (this.Service != null)
      {
        return this.Service.GetTuning(cardType);
      }
      return null;
    }
  }
}
