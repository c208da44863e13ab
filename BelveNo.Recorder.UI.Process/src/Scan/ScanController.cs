/*
 * Loads the lists a channel scan chooses from into a ScanModel: cards, then satellites or regions
 * for the chosen card, then the transponders to scan. Each call blocks on the admin service.
 */
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.Scan
{
    public class ScanController
    {
        private ScanModel _model;

        public ScanController(ScanModel model)
        {
            _model = model;
        }

        public void Initialize()
        {
            _model.Cards = new List<Card>(RecorderAdminService.GetCards().Result);
        }

        public void ChangeSelectedCard(Card card)
        {
            _model.SelectedCard = card;
            // DVB-S cards get their satellites and other cards get the regions for their card
            // type; the list that is not loaded keeps its earlier value.
            if (card.CardType == CardType.DVBS)
            {
                _model.Satellites = RecorderAdminService.GetSatellites(card.CardId).Result;
            }
            else
            {
                _model.Regions = RecorderAdminService.GetRegions(card.CardType).Result;
            }
        }

        public void SelectSatellites(IList<Satellite> satellites)
        {
            _model.Transponders = new List<ITransponder>();
            foreach (Satellite satellite in satellites)
            {
                _model.Transponders.AddRange(RecorderAdminService.GetSatelliteTransponders(satellite).Result);
            }
        }

        public void SelectRegion(Region region)
        {
            // Uses SelectedCard's type, so ChangeSelectedCard must have run first.
            _model.Transponders = RecorderAdminService.GetTransponders(_model.SelectedCard.CardType, region.RegionId).Result;
        }
    }
}
