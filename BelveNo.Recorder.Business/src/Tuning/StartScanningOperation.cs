using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class StartScanningOperation : Operation
    {
        /// <summary>
        /// Delegates to the card controller registered in the IoC container and returns its
        /// CardError unchanged.
        /// </summary>
        public CardError Execute(Guid cardId)
        {
            ICardController cardController = IoC.Get<ICardController>();
            return cardController.StartScanning(cardId);
        }

    } // class
} // namespace
