/*
 * Forwards a heartbeat for the given card id to the ICardController, which is resolved from the
 * IoC container on each call.
 */
using System;

using BelveNo.Recorder.Business.Common;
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
