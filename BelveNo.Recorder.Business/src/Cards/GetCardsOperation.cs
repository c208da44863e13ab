/*
 * Returns either the card controller's full card list or its enabled-only list. ICardController is
 * resolved from the IoC container on every call, and the list is passed back without being copied.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
    internal class GetCardsOperation : Operation
    {
        public IList<Card> Execute(bool enabledOnly)
        {
            var controller = IoC.Get<ICardController>();
            return enabledOnly ? controller.EnabledCards : controller.Cards;
        }
    }
}
