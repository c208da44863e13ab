/*
 * Returns the tuning regions for a card type, taken from the region provider registered in the IoC
 * container for terrestrial, cable or ATSC cards.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetRegionsOperation : Operation
    {
        public IList<Region> Execute(CardType cardType)
        {
            // DVB-S cards are described by satellites rather than regions, so the call is refused
            // with a pointer to GetSatellites.
            if (cardType == CardType.DvbS)
            {
                throw new ArgusRecorderException("Use GetSatellites() for a DVB-S card");
            }
            else if (cardType == CardType.DvbT)
            {
                ITerrestrialRegions regions = IoC.Get<ITerrestrialRegions>();
                return regions.Regions;
            }
            else if (cardType == CardType.DvbC)
            {
                ICableRegions regions = IoC.Get<ICableRegions>();
                return regions.Regions;
            }
            else if (cardType == CardType.Atsc)
            {
                IAtscRegions regions = IoC.Get<IAtscRegions>();
                return regions.Regions;
            }
            // Any card type not handled above throws instead of returning an empty list.
            throw new ArgusRecorderException("Card type not supported yet");
        }

    } // class
} // namespace
