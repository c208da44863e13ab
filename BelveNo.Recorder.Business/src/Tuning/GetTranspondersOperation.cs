/*
 * Returns the transponder list for a region id from the region provider that matches the card
 * type, resolved from the IoC container on each call. It uses the same card type dispatch as
 * GetRegionsOperation.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetTranspondersOperation : Operation
    {
        public IList<ITransponder> Execute(CardType cardType, int regionId)
        {
            if (cardType == CardType.DvbS)
            {
                // DVB-S transponders belong to satellites, not regions, so they must come from
                // GetSatelliteTransponders.
                throw new ArgusRecorderException("Use GetSatelliteTransponders() to get the transponders for a DVB-S card");
            }
            else if (cardType == CardType.DvbT)
            {
                ITerrestrialRegions regions = IoC.Get<ITerrestrialRegions>();
                return regions.GetTransponders(regionId);
            }
            else if (cardType == CardType.DvbC)
            {
                ICableRegions regions = IoC.Get<ICableRegions>();
                return regions.GetTransponders(regionId);
            }
            else if (cardType == CardType.Atsc)
            {
                IAtscRegions regions = IoC.Get<IAtscRegions>();
                return regions.GetTransponders(regionId);
            }
            // Unsupported card types throw rather than return an empty list.
            throw new ArgusRecorderException("Card type not supported yet");
        }

    } // class
} // namespace
