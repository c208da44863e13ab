/*
 * Loads the DVB-S cards, satellite configurations and LNB types from the admin service into an
 * EditSatellitesModel, then edits the satellite list of the selected card in place and saves it
 * back. Initialize must run first: it selects the first DVB-S card, which fills _model.Satellites,
 * and the Apply methods and the save all depend on that list and on SelectedCard. The three DiSEqC
 * methods send every slot through SetCardSatellite, which adds, updates or removes the satellite
 * keyed by that slot. SaveSelectedCardAndSatellites first calls ApplyChanges to copy the LNB
 * settings onto the card, then sends the card and its satellites to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Satellites
{
  public class EditSatellitesController
    {
        private EditSatellitesModel _model;

        public EditSatellitesController(EditSatellitesModel model)
        {
            _model = model;
        }

        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
            List<Card> cards = new List<Card>(recorderTunerAdminServiceAgent.GetCards());
            // Only DVB-S cards are kept, so the card list and the satellite load that follows
            // cover satellite tuners only.
            cards.RemoveAll(c => c.CardType != CardType.DvbS);
            _model.Cards = cards;
            _model.SatelliteConfigs = new SortableBindingList<SatelliteConfig>(recorderTunerAdminServiceAgent.GetSatelliteConfigs());
            // A placeholder config with an empty name goes in at index 0, ahead of the configs
            // from the service, so a slot can be left without a satellite.
            _model.SatelliteConfigs.Insert(0, new SatelliteConfig() { Name = String.Empty });
            _model.LnbTypes = new SortableBindingList<LnbType>(recorderTunerAdminServiceAgent.GetLnbTypes());
            // With no DVB-S card, nothing is selected and Satellites stays unset.
            if (cards.Count > 0)
            {
                ChangeSelectedCard(recorderTunerAdminServiceAgent, cards[0]);
            }
        }

        public void ChangeSelectedCard(IRecorderAdminService recorderTunerAdminServiceAgent, Card card)
        {
            // Selecting the card that is already selected keeps the edited satellite list rather
            // than reloading it from the service.
            if (_model.SelectedCard == null || _model.SelectedCard.CardId != card.CardId)
            {
                _model.SelectedCard = card;
                _model.Satellites = new List<Satellite>(recorderTunerAdminServiceAgent.GetSatellites(card.CardId));
            }
        }

        /// <summary>
        /// Keeps only the satellite with no DiSEqC key and clears slots 1 to 4 and the tone-burst
        /// slots -1 and -2, so the list holds the satellites of one mode only.
        /// </summary>
        public void ApplyDiSEqCNone(SatelliteConfig satConfig)
        {
            SetCardSatellite(satConfig, null);

            SetCardSatellite(null, 1);
            SetCardSatellite(null, 2);
            SetCardSatellite(null, 3);
            SetCardSatellite(null, 4);

            SetCardSatellite(null, -1);
            SetCardSatellite(null, -2);
        }

        /// <summary>
        /// Fills the keyed slots 1 to 4 and clears the unkeyed slot and both tone-burst slots; a
        /// null config leaves its slot empty.
        /// </summary>
        public void ApplyDiSEqCVersion10(SatelliteConfig satConfig1, SatelliteConfig satConfig2, SatelliteConfig satConfig3, SatelliteConfig satConfig4)
        {
            SetCardSatellite(null, null);

            SetCardSatellite(satConfig1, 1);
            SetCardSatellite(satConfig2, 2);
            SetCardSatellite(satConfig3, 3);
            SetCardSatellite(satConfig4, 4);

            SetCardSatellite(null, -1);
            SetCardSatellite(null, -2);
        }

        /// <summary>
        /// Fills tone-burst slots -1 and -2 and clears the unkeyed slot and slots 1 to 4.
        /// </summary>
        public void ApplyDiSEqCToneBurst(SatelliteConfig satConfig1, SatelliteConfig satConfig2)
        {
            SetCardSatellite(null, null);
            
            SetCardSatellite(null, 1);
            SetCardSatellite(null, 2);
            SetCardSatellite(null, 3);
            SetCardSatellite(null, 4);

            SetCardSatellite(satConfig1, -1);
            SetCardSatellite(satConfig2, -2);
        }

        /// <summary>
        /// Takes the first satellite whose DiSEqC equals the key, with null matching null. A null
        /// config with a match removes it, and a config with a match updates it. A config with no
        /// match adds a new satellite for the selected card with a fresh Guid. A null config with
        /// no match does nothing.
        /// </summary>
        private void SetCardSatellite(SatelliteConfig satConfig, int? diseqc)
        {
            Satellite dbSatellite = _model.Satellites.FirstOrDefault(s => s.DiSEqC == diseqc);
            if (satConfig == null && dbSatellite != null)
            {
                _model.Satellites.Remove(dbSatellite);
            }
            else if (satConfig != null && dbSatellite != null)
            {
                // The name is copied only when the orbital position changes, so a config with the
                // same position but a different name leaves the satellite unchanged.
                if (dbSatellite.OrbitalPosition != satConfig.OrbitalPosition)
                {
                    dbSatellite.OrbitalPosition = satConfig.OrbitalPosition;
                    dbSatellite.Name = satConfig.Name;
                }
            }
            else if (satConfig != null)
            {
                _model.Satellites.Add(new Satellite()
                    {
                        SatelliteId = Guid.NewGuid(),
                        CardId = _model.SelectedCard.CardId,
                        OrbitalPosition = satConfig.OrbitalPosition,
                        Name = satConfig.Name,
                        DiSEqC = diseqc
                    });
            }
        }

        /// <summary>
        /// Copies the LNB type and frequencies onto the selected card and reports whether the card
        /// or any satellite is marked modified. When the card or the LNB type is null, that step is
        /// skipped and only the satellites count.
        /// </summary>
        public bool ApplyChanges(LnbType lnbType, int loFreq, int hiFreq, int lnbSwitchFreq)
        {
            bool isModified = false;

            if (_model.SelectedCard != null && lnbType != null)
            {
                _model.SelectedCard.LnbTypeKey = lnbType.Key;
                _model.SelectedCard.LowOscillatorFrequency = loFreq;
                _model.SelectedCard.HighOscillatorFrequency = hiFreq;
                _model.SelectedCard.LnbSwitchFrequency = lnbSwitchFreq;
                // If any entered frequency differs from the type's own value, the card becomes
                // custom. For example, a type with low 9750, high 10600 and switch 11700 and an
                // entered high of 10750 gives CustomLnbTypeKey.
                if (loFreq != lnbType.LowOscillatorFrequency || hiFreq != lnbType.HighOscillatorFrequency || lnbSwitchFreq != lnbType.LnbSwitchFrequency)
                {
                    _model.SelectedCard.LnbTypeKey = LnbType.CustomLnbTypeKey;
                }
                isModified = _model.SelectedCard.IsModified;
            }

            if (_model.Satellites != null)
            {
                foreach (Satellite satellite in _model.Satellites)
                {
                    isModified |= satellite.IsModified;
                }
            }

            return isModified;
        }

        public void SaveSelectedCardAndSatellites(IRecorderAdminService recorderTunerAdminServiceAgent, 
            LnbType lnbType, int loFreq, int hiFreq, int lnbSwitchFreq)
        {
            ApplyChanges(lnbType, loFreq, hiFreq, lnbSwitchFreq);

            // The card is saved only when it is marked modified. The flag is then reset, so a
            // later ApplyChanges does not report the saved change again.
            if (_model.SelectedCard.IsModified)
            {
                recorderTunerAdminServiceAgent.SaveCard(_model.SelectedCard);
                _model.SelectedCard.IsModified = false;
            }

            // The whole satellite list is sent for the card each time, whether or not anything
            // changed.
            recorderTunerAdminServiceAgent.SaveSatellites(_model.SelectedCard.CardId, _model.Satellites);
        }
    }
}
