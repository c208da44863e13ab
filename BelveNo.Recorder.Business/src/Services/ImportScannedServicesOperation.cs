/*
 * Imports a batch of scanned broadcast services for one card into the recorder database, inside a
 * single transaction. Execute sends each service, by its tuning kind, to a per-standard import
 * method. That method either matches an existing Service row through a tolerant tuning query or
 * inserts the scanned object as a new row, and EnsureCardServiceLink then records the
 * card-to-service link. Matched rows are overwritten with the scanned tuning values, and only rows
 * whose values changed go into the updated list. Per-card link lists are cached in an instance
 * field, and the linked-services cache is invalidated once the transaction has been completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using NPoco;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Common;

namespace BelveNo.Recorder.Business.Services
{
    /// <summary>
    /// Holds per-instance state, so a second Execute call on the same object reuses the card-link
    /// lists read by the first.
    /// </summary>
    internal class ImportScannedServicesOperation : DbOperation
    {
        /// <summary>
        /// Half-width of the frequency window within which a scanned frequency counts as the same
        /// as a stored one. For example, with a scanned frequency of 11000000, a stored 11002000
        /// differs by 2000 and matches, while 11003000 differs by 3000 and does not.
        /// </summary>
        private int _frequencyFudgeValue = 2500;
        /// <summary>
        /// Cache of CardService rows keyed by card id, filled lazily from the database and extended
        /// with every link inserted here, so a service repeated in a batch is linked only once.
        /// </summary>
        private Dictionary<Guid, List<CardService>> _cardServices = new Dictionary<Guid, List<CardService>>();

        /// <summary>
        /// Both out lists are always created, so callers get empty lists rather than null even when
        /// nothing is imported. A service appears in newServices when inserted, and in
        /// updatedServices when an existing row changed or gained a new card link.
        /// </summary>
        public void Execute(Guid cardId, IList<Service> services,
            out IList<Service> newServices, out IList<Service> updatedServices)
        {
            newServices = new List<Service>();
            updatedServices = new List<Service>();
            // An empty batch opens no database connection and leaves the linked-services cache
            // untouched.
            if (services.Count > 0)
            {
                // All inserts and updates for the batch run on this one database object and are
                // committed together by CompleteTransaction below.
                using (var db = new RecorderDatabase(true))
                {
                    Service dbService;
                    foreach (var service in services)
                    {
                        // Reset on each pass so that a service with none of the four tunings
                        // yields null rather than the previous service's row.
                        dbService = null;
                        // The branches are checked in this order, so a service carrying more than
                        // one tuning is imported only by the first one that is set. Names are cut
                        // to length before import, so the stored and compared names are the
                        // truncated ones.
                        if (service.DvbSTuning != null)
                        {
                            LimitNames(service.DvbSTuning);
                            dbService = ImportDvbSService(db, service,
                                newServices, updatedServices);
                        }
                        else if (service.DvbTTuning != null)
                        {
                            LimitNames(service.DvbTTuning);
                            dbService = ImportDvbTService(db, service,
                                newServices, updatedServices);
                        }
                        else if (service.DvbCTuning != null)
                        {
                            LimitNames(service.DvbCTuning);
                            dbService = ImportDvbCService(db, service,
                                newServices, updatedServices);
                        }
                        else if (service.AtscTuning != null)
                        {
                            LimitNames(service.AtscTuning);
                            dbService = ImportAtscService(db, service,
                                newServices, updatedServices);
                        }
                        // Leaving the loop here skips the remaining services, but the ones already
                        // imported are still committed below.
                        if (dbService == null)
                        {
                            // Tuing type not supported for now.
                            break;
                        }
                        // Runs for both new and matched services, so a service already known from
                        // another card still gets linked to this one.
                        EnsureCardServiceLink(db, cardId, dbService, newServices, updatedServices);
                    }
                    // Reached only after the loop finishes; an exception thrown earlier leaves the
                    // transaction uncompleted.
                    db.CompleteTransaction();
                }
                // Invalidated after the using block, once the batch has been committed, so the
                // next read of linked services sees the new rows and links.
                RecorderService.LinkedServicesCache.Invalidate();
            }
        }

        /// <summary>
        /// Changes the scanned tuning in place. Because it runs before the lookup and comparison, a
        /// scanned name longer than 100 characters is compared and stored as its first 100.
        /// </summary>
        private void LimitNames(ITuning tuning)
        {
            // Truncates to 100 characters. Name must not be null, or Length throws; a missing
            // ProviderName is stored empty.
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

        /// <summary>
        /// Looks up the link in the cached list for the card instead of querying once per service;
        /// the first call for a card loads every existing link for it.
        /// </summary>
        private void EnsureCardServiceLink(RecorderDatabase db, Guid cardId, 
            Service service, IList<Service> newServices, IList<Service> updatedServices)
        {
            if (!_cardServices.ContainsKey(cardId))
            {
                _cardServices[cardId] = db.Context.FetchWhere<CardService>(cs => cs.CardId == cardId).ToList();
            }
            // A link that is already present, whether loaded or inserted earlier in this batch, is
            // left alone.
            if (_cardServices[cardId].Find(s => s.ServiceId == service.ServiceId) == null)
            {
                var cardService = new CardService()
                {
                    CardId = cardId,
                    ServiceId = service.ServiceId
                };
                db.Context.Insert(cardService);
                // Adding the new link to the cache stops a duplicate service later in the same
                // batch from inserting a second row.
                _cardServices[cardId].Add(cardService);
                // A new link counts as a change for the caller, but a service already reported as
                // new or updated is not added twice. For a newly inserted service, the newServices
                // entry is enough.
                if ((newServices.FirstOrDefault(s => s.ServiceId == service.ServiceId) == null)
                 && (updatedServices.FirstOrDefault(s => s.ServiceId == service.ServiceId) == null))
                {
                    updatedServices.Add(service);
                }
            }
        }

        /// <summary>
        /// The comparison ignores case in the current culture, so a rename that only changes letter
        /// case, such as "bbc one" to "BBC One", is not applied and returns false. Returns true
        /// only when the stored name was replaced.
        /// </summary>
        private bool SetServiceTuningName(ITuning tuning, string name)
        {
            if (!tuning.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                tuning.Name = name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty scanned provider name never clears the stored one; otherwise the same
        /// case-insensitive rule as for names decides whether it is replaced.
        /// </summary>
        private bool SetServiceTuningProviderName(ITuning tuning, string providerName)
        {
            if (!String.IsNullOrEmpty(providerName) && !tuning.ProviderName.Equals(providerName, StringComparison.CurrentCultureIgnoreCase))
            {
                tuning.ProviderName = providerName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Before matching, snaps the scanned orbital position to the nearest configured satellite.
        /// When the card reported no pilot, it fills in DVB-S2 pilot data from a known transponder.
        /// </summary>
        private Service ImportDvbSService(RecorderDatabase db, Service scannedService,
            IList<Service> newServices, IList<Service> updatedServices)
        {
            // Tweak the scanned satellite configuration if it has a "similar" orbital position.
            var satelliteConfigs = IoC.Get<ISatelliteConfigs>();
            // Aggregate without a seed keeps whichever config is closer to the scanned position.
            // On equal distance the later config wins, and an empty config list makes Aggregate
            // throw. For example, with configs at 190 and 235 and a scanned 192, the distances 2
            // and 43 pick 190.
            var satelliteConfig = satelliteConfigs.AllSatelliteConfigs.Aggregate((s1, s2) => (Math.Abs(s1.OrbitalPosition - scannedService.DvbSTuning.OrbitalPosition) < Math.Abs(s2.OrbitalPosition - scannedService.DvbSTuning.OrbitalPosition)) ? s1 : s2);
            // Only a distance of at most 5 counts as the same satellite; otherwise the scanned
            // position and pilot are kept as reported. With 192 against 190 the distance is 2, so
            // the position becomes 190.
            if (Math.Abs(satelliteConfig.OrbitalPosition - scannedService.DvbSTuning.OrbitalPosition) <= 5)
            {
                scannedService.DvbSTuning.OrbitalPosition = satelliteConfig.OrbitalPosition;
                // Did the card not detect any pilot tones?
                if ((scannedService.DvbSTuning.Pilot == Pilot.NotSet) || (scannedService.DvbSTuning.Pilot == Pilot.Off))
                {
                    // NotSet is normalised to Off so that a stored Off pilot compares as unchanged
                    // later.
                    scannedService.DvbSTuning.Pilot = Pilot.Off;
                    // The transponder must have the same polarisation and lie within the frequency
                    // window inclusively, unlike the strict less-than used in the database query
                    // below. The cast assumes every transponder of a satellite config is a DVB-S
                    // transponder.
                    var knownTransponder = (IDvbSTransponder)satelliteConfig.Transponders.FirstOrDefault(t => (((IDvbSTransponder)t).SignalPolarisation == scannedService.DvbSTuning.SignalPolarisation) && (Math.Abs(t.Frequency - scannedService.DvbSTuning.Frequency) <= _frequencyFudgeValue));
                    // Only a known DVB-S2 transponder with an actual pilot setting overrides the
                    // scan, marking the service as DVB-S2 and copying that pilot.
                    if ((knownTransponder != null)
                        && knownTransponder.IsDvbS2
                        && (knownTransponder.Pilot != Pilot.NotSet)
                        && (knownTransponder.Pilot != Pilot.Off))
                    {
                        scannedService.DvbSTuning.IsDvbS2 = true;
                        scannedService.DvbSTuning.Pilot = knownTransponder.Pilot;
                    }
                }
            }

            // This lookup runs after the orbital position is snapped above, so an existing row is
            // matched against the position that the stored services hold.
            // Sorting by frequency distance makes FirstOrDefault return the closest row inside the
            // window.
            var service = db.Context.FirstOrDefault<Service>(Sql.Builder.Select("Service.*")
                .From("Service")
                .InnerJoin("DvbSTuning")
                    .On("Service.ServiceId = DvbSTuning.ServiceId")
                .Where("DvbSTuning.OrbitalPosition = @0", scannedService.DvbSTuning.OrbitalPosition)
                .Where("ABS(DvbSTuning.Frequency - @0) < @1", scannedService.DvbSTuning.Frequency, _frequencyFudgeValue)
                .Where("DvbSTuning.SignalPolarisation = @0", scannedService.DvbSTuning.SignalPolarisation)
                .Where("DvbSTuning.ONID = @0", scannedService.DvbSTuning.ONID)
                .Where("DvbSTuning.TSID = @0", scannedService.DvbSTuning.TSID)
                .Where("DvbSTuning.SID = @0", scannedService.DvbSTuning.SID)
                .OrderBy(String.Format("ABS(DvbSTuning.Frequency - {0})", scannedService.DvbSTuning.Frequency)));

            // No match means the scanned object itself becomes the new row; the caller's instance
            // is changed and returned.
            if (service == null)
            {
                service = scannedService;
                // The tuning row uses the service's id as both its own key and its ServiceId,
                // keeping one tuning row per service.
                service.ServiceId = Utility.NewSequentialGuid(false);
                service.DvbSTuning.DvbSTuningId = service.ServiceId;
                service.DvbSTuning.ServiceId = service.ServiceId;
                service.Visible = true;
                service.TuningFlags = TuningFlags.DvbS;
                db.Context.Insert(service);
                db.Context.Insert(service.DvbSTuning);
                newServices.Add(service);
            }
            else
            {
                // The query selected only Service columns, so the tuning row is loaded separately;
                // SingleOrDefault expects at most one row per service.
                service.DvbSTuning = db.Context.FetchWhere<DvbSTuning>(t => t.ServiceId == service.ServiceId).SingleOrDefault();
                // Change detection runs before the overwrite below, because comparing afterwards
                // would always find the values equal.
                var updated = (service.DvbSTuning.InnerFecRate != scannedService.DvbSTuning.InnerFecRate)
                    || (service.DvbSTuning.IsDvbS2 != scannedService.DvbSTuning.IsDvbS2)
                    || (service.DvbSTuning.IsFreeToAir != scannedService.DvbSTuning.IsFreeToAir)
                    || (service.DvbSTuning.LogicalChannelNumber != scannedService.DvbSTuning.LogicalChannelNumber)
                    || (service.DvbSTuning.Modulation != scannedService.DvbSTuning.Modulation)
                    || (service.DvbSTuning.SymbolRate != scannedService.DvbSTuning.SymbolRate);
                service.DvbSTuning.InnerFecRate = scannedService.DvbSTuning.InnerFecRate;
                service.DvbSTuning.IsDvbS2 = scannedService.DvbSTuning.IsDvbS2;
                service.DvbSTuning.IsFreeToAir = scannedService.DvbSTuning.IsFreeToAir;
                service.DvbSTuning.LogicalChannelNumber = scannedService.DvbSTuning.LogicalChannelNumber;
                service.DvbSTuning.Modulation = scannedService.DvbSTuning.Modulation;
                service.DvbSTuning.SymbolRate = scannedService.DvbSTuning.SymbolRate;
                // The name result is kept separately because only a name change refreshes
                // DisplayName below.
                bool nameUpdated = SetServiceTuningName(service.DvbSTuning, scannedService.DvbSTuning.Name);
                updated = nameUpdated || updated;
                // The setter sits on the left of the OR so it runs even when updated is already
                // true; swapping the operands would skip it through short-circuiting.
                updated = SetServiceTuningProviderName(service.DvbSTuning, scannedService.DvbSTuning.ProviderName) || updated;
                // For DVB-S2, the scanned pilot and roll-off are taken as they are. For DVB-S they
                // are reset to Off and NotSet, so a service that changed from DVB-S2 to DVB-S
                // clears stale values and counts as changed.
                if (scannedService.DvbSTuning.IsDvbS2)
                {
                    updated = ((service.DvbSTuning.Pilot != scannedService.DvbSTuning.Pilot)
                               || (service.DvbSTuning.RollOff != scannedService.DvbSTuning.RollOff))
                               || updated;
                    service.DvbSTuning.Pilot = scannedService.DvbSTuning.Pilot;
                    service.DvbSTuning.RollOff = scannedService.DvbSTuning.RollOff;
                }
                else
                {
                    updated = ((service.DvbSTuning.Pilot != Pilot.Off)
                               || (service.DvbSTuning.RollOff != RollOff.NotSet))
                               || updated;
                    service.DvbSTuning.Pilot = Pilot.Off;
                    service.DvbSTuning.RollOff = RollOff.NotSet;
                }
                // The service-level channel number is filled only when the service has none, so a
                // value already there is never overwritten by a scan. The tuning-level number
                // above always follows the scan.
                if (!service.LogicalChannelNumber.HasValue
                 && scannedService.DvbSTuning.LogicalChannelNumber.HasValue)
                {
                    updated = true;
                    service.LogicalChannelNumber = scannedService.DvbSTuning.LogicalChannelNumber;
                }
                // Unchanged rows are neither written nor reported, and LastScanUpdateTime moves
                // only when something changed.
                if (updated)
                {
                    if (nameUpdated)
                    {
                        // DisplayName follows the tuning name only when that name changed; Trim
                        // removes surrounding spaces from the stored display name.
                        service.DisplayName = service.DvbSTuning.Name.Trim();
                    }
                    // OR-ing the flag keeps any flags for other tuning kinds already set on the
                    // service.
                    service.TuningFlags |= TuningFlags.DvbS;
                    service.LastScanUpdateTime = scannedService.LastScanUpdateTime;
                    db.Context.Update(service);
                    db.Context.Update(service.DvbSTuning);
                    updatedServices.Add(service);
                }
            }
            return service;
        }

        /// <summary>
        /// Matches existing DVB-T rows on the frequency window, modulation and the ONID, TSID and
        /// SID values. It then merges like the DVB-S import, without any satellite adjustment.
        /// </summary>
        private Service ImportDvbTService(RecorderDatabase db, Service scannedService,
            IList<Service> newServices, IList<Service> updatedServices)
        {
            // Ordering by frequency distance makes FirstOrDefault return the closest stored
            // frequency when several rows fall inside the window.
            var service = db.Context.FirstOrDefault<Service>(Sql.Builder.Select("Service.*")
                .From("Service")
                .InnerJoin("DvbTTuning")
                    .On("Service.ServiceId = DvbTTuning.ServiceId")
                .Where("ABS(DvbTTuning.Frequency - @0) < @1", scannedService.DvbTTuning.Frequency, _frequencyFudgeValue)
                .Where("DvbTTuning.Modulation = @0", scannedService.DvbTTuning.Modulation)
                .Where("DvbTTuning.ONID = @0", scannedService.DvbTTuning.ONID)
                .Where("DvbTTuning.TSID = @0", scannedService.DvbTTuning.TSID)
                .Where("DvbTTuning.SID = @0", scannedService.DvbTTuning.SID)
                .OrderBy(String.Format("ABS(DvbTTuning.Frequency - {0})", scannedService.DvbTTuning.Frequency)));
            // The insert path mirrors the DVB-S import: the scanned object gets a fresh sequential
            // id shared with its tuning row, becomes visible and carries only the DVB-T flag.
            if (service == null)
            {
                service = scannedService;
                service.ServiceId = Utility.NewSequentialGuid(false);
                service.DvbTTuning.DvbTTuningId = service.ServiceId;
                service.DvbTTuning.ServiceId = service.ServiceId;
                service.Visible = true;
                service.TuningFlags = TuningFlags.DvbT;
                db.Context.Insert(service);
                db.Context.Insert(service.DvbTTuning);
                newServices.Add(service);
            }
            else
            {
                // Loaded separately because the matching query returned only Service columns.
                service.DvbTTuning = db.Context.FetchWhere<DvbTTuning>(t => t.ServiceId == service.ServiceId).SingleOrDefault();
                // Every listed tuning field is checked before being overwritten, so a difference
                // in any one of them marks the service as updated.
                var updated = (service.DvbTTuning.Bandwidth != scannedService.DvbTTuning.Bandwidth)
                    || (service.DvbTTuning.GuardInterval != scannedService.DvbTTuning.GuardInterval)
                    || (service.DvbTTuning.HierarchyAlpha != scannedService.DvbTTuning.HierarchyAlpha)
                    || (service.DvbTTuning.InnerFecRate != scannedService.DvbTTuning.InnerFecRate)
                    || (service.DvbTTuning.IsFreeToAir != scannedService.DvbTTuning.IsFreeToAir)
                    || (service.DvbTTuning.LPInnerFecRate != scannedService.DvbTTuning.LPInnerFecRate)
                    || (service.DvbTTuning.LogicalChannelNumber != scannedService.DvbTTuning.LogicalChannelNumber)
                    || (service.DvbTTuning.TransmissionMode != scannedService.DvbTTuning.TransmissionMode);
                service.DvbTTuning.Bandwidth = scannedService.DvbTTuning.Bandwidth;
                service.DvbTTuning.GuardInterval = scannedService.DvbTTuning.GuardInterval;
                service.DvbTTuning.HierarchyAlpha = scannedService.DvbTTuning.HierarchyAlpha;
                service.DvbTTuning.InnerFecRate = scannedService.DvbTTuning.InnerFecRate;
                service.DvbTTuning.IsFreeToAir = scannedService.DvbTTuning.IsFreeToAir;
                service.DvbTTuning.LPInnerFecRate = scannedService.DvbTTuning.LPInnerFecRate;
                service.DvbTTuning.LogicalChannelNumber = scannedService.DvbTTuning.LogicalChannelNumber;
                service.DvbTTuning.TransmissionMode = scannedService.DvbTTuning.TransmissionMode;
                bool nameUpdated = SetServiceTuningName(service.DvbTTuning, scannedService.DvbTTuning.Name);
                updated = nameUpdated || updated;
                updated = SetServiceTuningProviderName(service.DvbTTuning, scannedService.DvbTTuning.ProviderName) || updated;
                // As in the DVB-S import, an existing service-level channel number is kept and
                // only an empty one is filled from the scan.
                if (!service.LogicalChannelNumber.HasValue
                 && scannedService.DvbTTuning.LogicalChannelNumber.HasValue)
                {
                    updated = true;
                    service.LogicalChannelNumber = scannedService.DvbTTuning.LogicalChannelNumber;
                }
                if (updated)
                {
                    if (nameUpdated)
                    {
                        service.DisplayName = service.DvbTTuning.Name.Trim();
                    }
                    service.TuningFlags |= TuningFlags.DvbT;
                    service.LastScanUpdateTime = scannedService.LastScanUpdateTime;
                    db.Context.Update(service);
                    db.Context.Update(service.DvbTTuning);
                    updatedServices.Add(service);
                }
            }
            return service;
        }

        /// <summary>
        /// Follows the same match-and-merge flow as the DVB-T import, but with the DVB-C fields:
        /// inner and outer FEC rates and symbol rate instead of the terrestrial parameters.
        /// </summary>
        private Service ImportDvbCService(RecorderDatabase db, Service scannedService,
            IList<Service> newServices, IList<Service> updatedServices)
        {
            var service = db.Context.FirstOrDefault<Service>(Sql.Builder.Select("Service.*")
                .From("Service")
                .InnerJoin("DvbCTuning")
                    .On("Service.ServiceId = DvbCTuning.ServiceId")
                .Where("ABS(DvbCTuning.Frequency - @0) < @1", scannedService.DvbCTuning.Frequency, _frequencyFudgeValue)
                .Where("DvbCTuning.Modulation = @0", scannedService.DvbCTuning.Modulation)
                .Where("DvbCTuning.ONID = @0", scannedService.DvbCTuning.ONID)
                .Where("DvbCTuning.TSID = @0", scannedService.DvbCTuning.TSID)
                .Where("DvbCTuning.SID = @0", scannedService.DvbCTuning.SID)
                .OrderBy(String.Format("ABS(DvbCTuning.Frequency - {0})", scannedService.DvbCTuning.Frequency)));
            if (service == null)
            {
                service = scannedService;
                service.ServiceId = Utility.NewSequentialGuid(false);
                service.DvbCTuning.DvbCTuningId = service.ServiceId;
                service.DvbCTuning.ServiceId = service.ServiceId;
                service.Visible = true;
                service.TuningFlags = TuningFlags.DvbC;
                db.Context.Insert(service);
                db.Context.Insert(service.DvbCTuning);
                newServices.Add(service);
            }
            else
            {
                service.DvbCTuning = db.Context.FetchWhere<DvbCTuning>(t => t.ServiceId == service.ServiceId).SingleOrDefault();
                // Compared before the assignments below overwrite the stored values.
                var updated = (service.DvbCTuning.InnerFecRate != scannedService.DvbCTuning.InnerFecRate)
                    || (service.DvbCTuning.IsFreeToAir != scannedService.DvbCTuning.IsFreeToAir)
                    || (service.DvbCTuning.LogicalChannelNumber != scannedService.DvbCTuning.LogicalChannelNumber)
                    || (service.DvbCTuning.OuterFecRate != scannedService.DvbCTuning.OuterFecRate)
                    || (service.DvbCTuning.SymbolRate != scannedService.DvbCTuning.SymbolRate);
                service.DvbCTuning.InnerFecRate = scannedService.DvbCTuning.InnerFecRate;
                service.DvbCTuning.IsFreeToAir = scannedService.DvbCTuning.IsFreeToAir;
                service.DvbCTuning.LogicalChannelNumber = scannedService.DvbCTuning.LogicalChannelNumber;
                service.DvbCTuning.OuterFecRate = scannedService.DvbCTuning.OuterFecRate;
                service.DvbCTuning.SymbolRate = scannedService.DvbCTuning.SymbolRate;
                bool nameUpdated = SetServiceTuningName(service.DvbCTuning, scannedService.DvbCTuning.Name);
                updated = nameUpdated || updated;
                updated = SetServiceTuningProviderName(service.DvbCTuning, scannedService.DvbCTuning.ProviderName) || updated;
                // Only an empty service-level channel number is filled from the scan.
                if (!service.LogicalChannelNumber.HasValue
                 && scannedService.DvbCTuning.LogicalChannelNumber.HasValue)
                {
                    updated = true;
                    service.LogicalChannelNumber = scannedService.DvbCTuning.LogicalChannelNumber;
                }
                if (updated)
                {
                    if (nameUpdated)
                    {
                        service.DisplayName = service.DvbCTuning.Name.Trim();
                    }
                    service.TuningFlags |= TuningFlags.DvbC;
                    service.LastScanUpdateTime = scannedService.LastScanUpdateTime;
                    db.Context.Update(service);
                    db.Context.Update(service.DvbCTuning);
                    updatedServices.Add(service);
                }
            }
            return service;
        }

        private Service ImportAtscService(RecorderDatabase db, Service scannedService,
            IList<Service> newServices, IList<Service> updatedServices)
        {
            // The frequency test depends on the stored row. A negative stored frequency is matched
            // by physical channel, a positive one by the frequency window, and a stored frequency
            // of zero matches neither branch. For example, a stored row with frequency -1 and
            // physical channel 7 matches a scan on channel 7 whatever the scanned frequency is.
            var service = db.Context.FirstOrDefault<Service>(Sql.Builder.Select("Service.*")
                .From("Service")
                .InnerJoin("AtscTuning")
                    .On("Service.ServiceId = AtscTuning.ServiceId")
                .Where("AtscTuning.Modulation = @0", scannedService.AtscTuning.Modulation)
                .Where("(AtscTuning.Frequency < 0 AND AtscTuning.PhysicalChannel = @0) OR (AtscTuning.Frequency > 0 AND ABS(AtscTuning.Frequency - @1) < @2)", scannedService.AtscTuning.PhysicalChannel, scannedService.AtscTuning.Frequency, _frequencyFudgeValue)
                .Where("AtscTuning.ONID = @0", scannedService.AtscTuning.ONID)
                .Where("AtscTuning.TSID = @0", scannedService.AtscTuning.TSID)
                .Where("AtscTuning.SID = @0", scannedService.AtscTuning.SID)
                .OrderBy(String.Format("ABS(AtscTuning.Frequency - {0})", scannedService.AtscTuning.Frequency)));
            if (service == null)
            {
                service = scannedService;
                service.ServiceId = Utility.NewSequentialGuid(false);
                service.AtscTuning.AtscTuningId = service.ServiceId;
                service.AtscTuning.ServiceId = service.ServiceId;
                service.Visible = true;
                service.TuningFlags = TuningFlags.Atsc;
                db.Context.Insert(service);
                db.Context.Insert(service.AtscTuning);
                newServices.Add(service);
            }
            else
            {
                service.AtscTuning = db.Context.FetchWhere<AtscTuning>(t => t.ServiceId == service.ServiceId).SingleOrDefault();
                // Physical channel is compared and copied as well, so a service matched through
                // the frequency window still takes the channel reported by the scan.
                var updated = (service.AtscTuning.InnerFecRate != scannedService.AtscTuning.InnerFecRate)
                    || (service.AtscTuning.IsFreeToAir != scannedService.AtscTuning.IsFreeToAir)
                    || (service.AtscTuning.LogicalChannelNumber != scannedService.AtscTuning.LogicalChannelNumber)
                    || (service.AtscTuning.PhysicalChannel != scannedService.AtscTuning.PhysicalChannel)
                    || (service.AtscTuning.SymbolRate != scannedService.AtscTuning.SymbolRate);
                service.AtscTuning.InnerFecRate = scannedService.AtscTuning.InnerFecRate;
                service.AtscTuning.IsFreeToAir = scannedService.AtscTuning.IsFreeToAir;
                service.AtscTuning.LogicalChannelNumber = scannedService.AtscTuning.LogicalChannelNumber;
                service.AtscTuning.PhysicalChannel = scannedService.AtscTuning.PhysicalChannel;
                service.AtscTuning.SymbolRate = scannedService.AtscTuning.SymbolRate;
                bool nameUpdated = SetServiceTuningName(service.AtscTuning, scannedService.AtscTuning.Name);
                updated = nameUpdated || updated;
                updated = SetServiceTuningProviderName(service.AtscTuning, scannedService.AtscTuning.ProviderName) || updated;
                // Only an empty service-level channel number is filled from the scan.
                if (!service.LogicalChannelNumber.HasValue
                 && scannedService.AtscTuning.LogicalChannelNumber.HasValue)
                {
                    updated = true;
                    service.LogicalChannelNumber = scannedService.AtscTuning.LogicalChannelNumber;
                }
                if (updated)
                {
                    if (nameUpdated)
                    {
                        service.DisplayName = service.AtscTuning.Name.Trim();
                    }
                    // Keeps any other tuning flags on the service and adds ATSC.
                    service.TuningFlags |= TuningFlags.Atsc;
                    service.LastScanUpdateTime = scannedService.LastScanUpdateTime;
                    db.Context.Update(service);
                    db.Context.Update(service.AtscTuning);
                    updatedServices.Add(service);
                }
            }
            // Returns either the inserted scanned object or the matched row, which Execute then
            // links to the card.
            return service;
        }
    }
}
