using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class StopScanningOperation : Operation
    {
        public CardError Execute(Guid cardId)
        {
            ICardController cardController = IoC.Get<ICardController>();
            return cardController.StopScanning(cardId);
        }
    }
}
