/*
 * Stores the services found by a scan on one card. Each service has its tuning names trimmed and
 * is then imported by the routine for its tuning kind, which sorts it into new or updated. A link
 * from the card to the service is added if absent. All work runs in one transactional context,
 * with changes submitted per service and committed once. The returned services are then detached
 * and the linked-services cache is invalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// Imports scanned services into the database and links them to the card.
    /// </summary>
    internal partial class ImportScannedServicesOperation : DbOperation
    {
        private int _frequencyFudgeValue = 2500;

        /// <summary>
        /// Holds the known card-to-service links per card. A card's list is loaded from the
        /// database on first use and extended as links are inserted, so each card is queried once
        /// for the life of an instance.
        /// </summary>
        private Dictionary<Guid, List<CardService>> _cardServices = new Dictionary<Guid, List<CardService>>();
		
        public void Execute(Guid cardId, IList<Service> services, out IList<Service> newServices, out IList<Service> updatedServices)
        {
            newServices = new List<Service>();
            updatedServices = new List<Service>();
            // An empty list opens no context and leaves the cache alone; both out lists are still
            // returned empty.
            if (services.Count > 0)
            {
                using (RecorderTunerEntities db = new RecorderTunerEntities(true))
                {
                    foreach (Service service in services)
                    {
                        Service scannedService = null;
                        // Only the first non-null tuning is used, checked in the order DVB-S,
                        // DVB-T, DVB-C, ATSC.
                        if (service.DvbSTuning != null)
                        {
                            LimitNames(service.DvbSTuning);
                            scannedService = ImportDvbSService(db, service, newServices, updatedServices);
                        }
                        else if (service.DvbTTuning != null)
                        {
                            LimitNames(service.DvbTTuning);
                            scannedService = ImportDvbTService(db, service, newServices, updatedServices);
                        }
                        else if (service.DvbCTuning != null)
                        {
                            LimitNames(service.DvbCTuning);
                            scannedService = ImportDvbCService(db, service, newServices, updatedServices);
                        }
                        else if (service.AtscTuning != null)
                        {
                            LimitNames(service.AtscTuning);
                            scannedService = ImportAtscService(db, service, newServices, updatedServices);
                        }
                        // A service with no matching tuning, or an import returning null, ends the
                        // loop. Services handled before it are still committed below.
                        if (scannedService == null) // Tuner not supported yet!!!
                        {
                            break;
                        }
                        EnsureCardServiceLink(db, cardId, scannedService, newServices, updatedServices);
                        // Submitting per service writes each service's rows before the next one is
                        // imported, so its queries in this context see them.
                        db.SubmitChanges();
                    }
                    db.CommitTransaction();
                    // Detached while the context is open, so the caller can read them after it is disposed.
                    newServices.Concat(updatedServices).ToList().ForEach(s => s.Detach());
                }
                // Runs only after the transaction is committed and the context disposed.
                RecorderTuner.LinkedServicesCache.Invalidate();
            }
        }

        /// <summary>
        /// Cuts Name and ProviderName to 100 characters and turns a null provider into an empty
        /// string, e.g. a 130-character name keeps its first 100. Name itself must not be null
        /// here.
        /// </summary>
        private void LimitNames(ITuning tuning)
        {
            if (tuning.Name.Length > 100)
            {
                tuning.Name = tuning.Name.Substring(0, 100);
            }
            if (tuning.ProviderName == null)
            {
                tuning.ProviderName = String.Empty;
            }
            else if (tuning.ProviderName.Length > 100)
            {
                tuning.ProviderName = tuning.ProviderName.Substring(0, 100);
            }
        }

        private void EnsureCardServiceLink(RecorderTunerEntities db, Guid cardId, Service service, IList<Service> newServices, IList<Service> updatedServices)
        {
            // The first call for a card loads its existing links; later calls reuse and extend the
            // cached list.
            if (!_cardServices.ContainsKey(cardId))
            {
                _cardServices[cardId] = (from cs in db.CardServices where cs.CardId == cardId select cs).ToList();
            }
            // A link is inserted only when none exists yet for this service id.
            if (_cardServices[cardId].Find(s => s.ServiceId == service.ServiceId) == null)
            {
                CardService cardService = new CardService()
                {
                    CardId = cardId,
                    ServiceId = service.ServiceId
                };
                db.CardServices.InsertOnSubmit(cardService);
                _cardServices[cardId].Add(cardService);
                // A newly linked service is reported as updated unless it is already in either
                // list, so this step never adds a duplicate.
                if (newServices.FirstOrDefault(s => s.ServiceId == service.ServiceId) == null)
                {
                    if (updatedServices.FirstOrDefault(s => s.ServiceId == service.ServiceId) == null)
                    {
                        updatedServices.Add(service);
                    }
                }
            }
        }

        private void TuningPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender must implement ITuningChangedOnScan, otherwise this cast throws.
            ITuningChangedOnScan tuning = (ITuningChangedOnScan)sender;
            tuning.IsModifiedOnScan = true;
        }

        private void SetServiceTuningName(ITuning tuning, string name)
        {
            // Assigns only when the names differ beyond case, e.g. stored "BBC One" and scanned
            // "bbc one" leave the stored name and skip the setter.
            if (!tuning.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                tuning.Name = name;
            }
        }

        private void SetServiceTuningProviderName(ITuning tuning, string providerName)
        {
            // A null or empty scanned provider never replaces the stored one; otherwise the same
            // case-insensitive rule as for names applies.
            if (!String.IsNullOrEmpty(providerName)
                && !tuning.ProviderName.Equals(providerName, StringComparison.CurrentCultureIgnoreCase))
            {
                tuning.ProviderName = providerName;
            }
        }
    }
}
