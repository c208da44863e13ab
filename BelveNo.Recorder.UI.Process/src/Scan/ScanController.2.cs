/*
 * Drives a scan screen through a ScanModel. Initialize loads all cards, ChangeSelectedCard loads
 * either the card's satellites or the regions for its card type, and the Select methods fill
 * Transponders from the chosen satellites or region. SelectRegion reads SelectedCard, so a card
 * must be selected first.
 */
using System.Collections.Generic;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Scan
{
    public class ScanController
    {
        private ScanModel _model;

        public ScanController(ScanModel model)
        {
            _model = model;
        }

        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
            _model.Cards = new List<Card>(recorderTunerAdminServiceAgent.GetCards());
        }

        public void ChangeSelectedCard(IRecorderAdminService recorderTunerAdminServiceAgent, Card card)
        {
            _model.SelectedCard = card;
            // DVB-S cards get the satellites of the card, and other card types get the regions for
            // their type. Only the matching list is reassigned.
            if (card.CardType == CardType.DvbS)
            {
                _model.Satellites = recorderTunerAdminServiceAgent.GetSatellites(card.CardId);
            }
            else
            {
                _model.Regions = recorderTunerAdminServiceAgent.GetRegions(card.CardType);
            }
        }

        public void SelectSatellites(IRecorderAdminService recorderTunerAdminServiceAgent, IList<Satellite> satellites)
        {
            // Each call replaces Transponders with a new list and appends satellite by satellite
            // in input order. An empty input gives an empty list.
            _model.Transponders = new List<ITransponder>();
            foreach (Satellite satellite in satellites)
            {
                _model.Transponders.AddRange(recorderTunerAdminServiceAgent.GetSatelliteTransponders(satellite));
            }
        }

        public void SelectRegion(IRecorderAdminService recorderTunerAdminServiceAgent, Region region)
        {
            _model.Transponders = new List<ITransponder>(
                recorderTunerAdminServiceAgent.GetTransponders(_model.SelectedCard.CardType, region.RegionId));
        }
    }
}
