/*
 * Edits the satellite and LNB setup of DVB-S cards held in an EditSatellitesModel. Initialize
 * loads cards, satellite configs and LNB types and selects the first DVB-S card. The ApplyDiSEqC
 * methods rewrite that card's satellite list in memory, and ApplyChanges copies LNB values onto
 * the card. Changed ids go into two sets, which SaveSelectedCardAndSatellites reads to decide what
 * to save. Every service call blocks on its task.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.Satellites
{
    public class EditSatellitesController
    {
        private EditSatellitesModel _model;
        /// <summary>
        /// Ids of cards whose LNB settings ApplyChanges changed; an id leaves the set once
        /// SaveSelectedCardAndSatellites has saved that card.
        /// </summary>
        private HashSet<Guid> _modifiedCardIds = new HashSet<Guid>();
        /// <summary>
        /// Ids of satellites that SetCardSatellite created or moved to a new orbital position;
        /// removals do not add to it.
        /// </summary>
        private HashSet<Guid> _modifiedSatelliteIds = new HashSet<Guid>();

        public EditSatellitesController(EditSatellitesModel model)
        {
            _model = model;
        }

        public void Initialize()
        {
            List<Card> cards = new List<Card>(RecorderAdminService.GetCards().Result);
            cards.RemoveAll((c) => { return (c.CardType != CardType.DVBS); });
            _model.Cards = cards;
            _model.SatelliteConfigs = new SortableBindingList<SatelliteConfig>(RecorderAdminService.GetSatelliteConfigs().Result);
            _model.SatelliteConfigs.Insert(0, new SatelliteConfig() { Name = String.Empty });
            _model.LnbTypes = new SortableBindingList<LnbType>(RecorderAdminService.GetLnbTypes().Result);
            if (cards.Count > 0)
            {
                this.ChangeSelectedCard(cards[0]);
            }
        }

        public void ChangeSelectedCard(Card card)
        {
            // Satellites are reloaded only when the card really changes, so picking the same card
            // again keeps any unsaved edits to the list.
            if ((_model.SelectedCard == null) || (_model.SelectedCard.CardId != card.CardId))
            {
                _model.SelectedCard = card;
                _model.Satellites = new List<Satellite>(RecorderAdminService.GetSatellites(card.CardId).Result);
            }
        }

        /// <summary>
        /// Slot keys passed to SetCardSatellite are null for no switch, 1 to 4 for the DiSEqC 1.0
        /// ports, and -1 and -2 for the two tone-burst positions; each Apply method fills its own
        /// slots and clears all the others.
        /// </summary>
        public void ApplyDiSEqCNone(SatelliteConfig satConfig)
        {
            // None
            this.SetCardSatellite(satConfig, null);
            // 1.0
            this.SetCardSatellite(null, 1);
            this.SetCardSatellite(null, 2);
            this.SetCardSatellite(null, 3);
            this.SetCardSatellite(null, 4);
            // Burst
            this.SetCardSatellite(null, -1);
            this.SetCardSatellite(null, -2);
        }

        public void ApplyDiSEqCVersion10(SatelliteConfig satConfig1, SatelliteConfig satConfig2, SatelliteConfig satConfig3, SatelliteConfig satConfig4)
        {
            // None
            this.SetCardSatellite(null, null);
            // 1.0
            this.SetCardSatellite(satConfig1, 1);
            this.SetCardSatellite(satConfig2, 2);
            this.SetCardSatellite(satConfig3, 3);
            this.SetCardSatellite(satConfig4, 4);
            // Burst
            this.SetCardSatellite(null, -1);
            this.SetCardSatellite(null, -2);
        }

        public void ApplyDiSEqCToneBurst(SatelliteConfig satConfig1, SatelliteConfig satConfig2)
        {
            // None
            this.SetCardSatellite(null, null);
            // 1.0
            this.SetCardSatellite(null, 1);
            this.SetCardSatellite(null, 2);
            this.SetCardSatellite(null, 3);
            this.SetCardSatellite(null, 4);
            // Burst
            this.SetCardSatellite(satConfig1, -1);
            this.SetCardSatellite(satConfig2, -2);
        }

        private void SetCardSatellite(SatelliteConfig satConfig, int? diseqc)
        {
            // Finds the satellite already in this slot; if several share the slot, only the first
            // is touched.
            Satellite originSat = _model.Satellites.FirstOrDefault(s => s.DiSEqC == diseqc);

            // There are three cases: a null config empties the slot, an existing entry is updated
            // in place, and an empty slot gets a new satellite for the selected card.
            if (satConfig == null)
            {
                if (originSat != null)
                {
                    _model.Satellites.Remove(originSat);
                }
            }
            else if (originSat != null)
            {
                // An entry at the same orbital position is left as it is, name included, and is
                // not marked as modified.
                if (originSat.OrbitalPosition != satConfig.OrbitalPosition)
                {

                    originSat.OrbitalPosition = satConfig.OrbitalPosition;
                    originSat.Name = satConfig.Name;
                    _modifiedSatelliteIds.Add(originSat.SatelliteId);
                }
            }
            else
            {
                Satellite newSat = new Satellite();
                newSat.SatelliteId = Guid.NewGuid();
                newSat.CardId = _model.SelectedCard.CardId;
                newSat.OrbitalPosition = satConfig.OrbitalPosition;
                newSat.Name = satConfig.Name;
                newSat.DiSEqC = diseqc;
                _model.Satellites.Add(newSat);
                _modifiedSatelliteIds.Add(newSat.SatelliteId);
            }
        }

        /// <summary>
        /// Writes the LNB values onto the selected card and returns true when the card changed now
        /// or any satellite is marked modified. Example: a type with 9750, 10600 and 11700, called
        /// with a high frequency of 10750, gets the custom key, and the card stores that key with
        /// the three given values.
        /// </summary>
        public bool ApplyChanges(LnbType lnbType, int loFreq, int hiFreq, int lnbSwitchFreq)
        {
            bool hasModifiedSat = false;
            if ((_model.SelectedCard != null) && (lnbType != null))
            {
                Guid? lnbTypekey = lnbType.Key;
                if ((loFreq != lnbType.LowOscillatorFrequency) ||
                    (hiFreq != lnbType.HighOscillatorFrequency) ||
                    (lnbSwitchFreq != lnbType.LnbSwitchFrequency))
                {
                    lnbTypekey = LnbType.CustomLnbTypeKey;
                }
                if ((_model.SelectedCard.LnbTypeKey != lnbTypekey) ||
                    (_model.SelectedCard.LowOscillatorFrequency != loFreq) ||
                    (_model.SelectedCard.HighOscillatorFrequency != hiFreq) ||
                    (_model.SelectedCard.LnbSwitchFrequency != lnbSwitchFreq))
                {
                    _model.SelectedCard.LnbTypeKey = lnbTypekey;
                    _model.SelectedCard.LowOscillatorFrequency = loFreq;
                    _model.SelectedCard.HighOscillatorFrequency = hiFreq;
                    _model.SelectedCard.LnbSwitchFrequency = lnbSwitchFreq;
                    _modifiedCardIds.Add(_model.SelectedCard.CardId);
                    hasModifiedSat = true;
                }
            }
            if (_model.Satellites != null)
            {
                hasModifiedSat = hasModifiedSat || (_modifiedSatelliteIds.Count() > 0);
            }
            return hasModifiedSat;
        }

        public void SaveSelectedCardAndSatellites(LnbType lnbType, int loFreq, int hiFreq, int lnbSwitchFreq)
        {
            // ApplyChanges runs first so the card holds the latest LNB values and its id is in the
            // modified set when they differ.
            this.ApplyChanges(lnbType, loFreq, hiFreq, lnbSwitchFreq);

            if (_modifiedCardIds.Contains(_model.SelectedCard.CardId))
            {
                RecorderAdminService.SaveCard(_model.SelectedCard).Wait();
                _modifiedCardIds.Remove(_model.SelectedCard.CardId);
            }

            // The satellite list is always sent for the card, whether or not the modified set
            // holds entries.
            RecorderAdminService.SaveSatellites(_model.SelectedCard.CardId, _model.Satellites).Wait();
        }
    }
}
