/*
 * Sends a heartbeat for a card by resolving the card controller from the IoC container and passing
 * it the card id.
 */
using System;

using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Cards
{
  internal class HeartbeatOperation : Operation
  {
    public void Execute(Guid cardId)
    {
      var cardController = IoC.Get<ICardController>();
      cardController.Heartbeat(cardId);
    }
  }
}
