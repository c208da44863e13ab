/*
 * Hands out, one at a time, the services whose EPG a tuner card should grab. Per card type, it
 * tracks which services are still to grab, already grabbed or failed, and until when grabbing is
 * paused. GetNextServiceToGrabEpg checks the daily window and the card's state, loads the to-grab
 * list on first use, picks the first service the card can receive and moves it to the grabbed
 * list. Once nothing is left, every list for that type is dropped and grabbing pauses, so the next
 * allowed call reloads it. CouldNotGrabEpgOnService requeues a failed service once per cycle, and
 * ClearCache resets everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Common.Logging;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Components
{
    internal class EpgChannelsProvider : IEpgChannelsProvider
    {
        /// <summary>
        /// Services still waiting to be grabbed, per card type, filled from ServicesFacade on first
        /// use and shared by all cards of that type.
        /// </summary>
        private Dictionary<CardType, List<Service>> _servicesToGrabByType = new Dictionary<CardType, List<Service>>();
        /// <summary>
        /// Services handed out in the current cycle; CouldNotGrabEpgOnService looks up failed
        /// services only here.
        /// </summary>
        private Dictionary<CardType, List<Service>> _servicesGrabbedByType = new Dictionary<CardType, List<Service>>();
        /// <summary>
        /// Services that failed once in the current cycle; a second failure of one of these is not
        /// requeued.
        /// </summary>
        private Dictionary<CardType, List<Service>> _servicesFailedToGrabByType = new Dictionary<CardType, List<Service>>();
        /// <summary>
        /// Per card type, the time before which GetNextServiceToGrabEpg returns null; set when a
        /// cycle runs out of services.
        /// </summary>
        private Dictionary<CardType, DateTime> _grabbingDisabledUntilTime = new Dictionary<CardType, DateTime>();
        private readonly object _syncLock = new object();

        public EpgChannelsProvider()
        {
        }

        /// <summary>
        /// Returns null when grabbing is not allowed, when no listed service is usable on the card,
        /// or when the cycle has just finished. On return, satellite is non-null only when the
        /// returned service has DVB-S tuning.
        /// </summary>
        public Service GetNextServiceToGrabEpg(Guid cardId, CardType cardType, out Satellite satellite)
        {
            Service result = null;
            satellite = null;
            if (IsGrabbingAllowed(cardId, cardType))
            {
                List<Service> services;
                lock (_syncLock)
                {
                    // Copy the list so the facade calls in the loop run outside the lock while
                    // other callers may change the stored list.
                    services = GetServicesToGrabByCardType(cardType).ToList();
                }
                if (services.Count > 0)
                {
                    foreach (Service service in services)
                    {
                        if (ServicesFacade.IsServiceAvailableOnCardOperation(cardId, service.ServiceId))
                        {
                            if (service.DvbSTuning != null)
                            {
                                // For DVB-S services the card must also reach the orbital
                                // position, and the satellite found is passed back to the caller.
                                satellite = TuningFacade.GetSatellite(cardId, service.DvbSTuning.OrbitalPosition);
                                if (satellite == null)
                                {
                                    // Card cannot tune to this satellite, skip service.
                                    continue;
                                }
                            }
                            result = service;
                            break;
                        }
                    }
                    if (result != null)
                    {
                        lock (_syncLock)
                        {
                            if (!_servicesGrabbedByType.ContainsKey(cardType))
                            {
                                _servicesGrabbedByType[cardType] = new List<Service>();
                            }
                            // Taking the service out of the shared to-grab list keeps other cards
                            // of the same type from being given it as well.
                            _servicesToGrabByType[cardType].Remove(result);
                            _servicesGrabbedByType[cardType].Add(result);
                        }
                    }
                }
                else
                {
                    // All channels have been grabbed once, take a break longer than the acceptable grab time,
                    // to prevent endless grabbing in case of sporadic timeouts.
                    int resetIntervalMinutes = ConfigurationFacade.GetIntValue("GrabEpgDataOnceEveryMinutes");
                    // Example: with GrabEpgDataOnceEveryMinutes at 60 and the list emptied at
                    // 14:00, this type is paused until 15:00. Removing all three lists makes the
                    // first call after that reload from ServicesFacade and start a fresh cycle
                    // with no failures recorded.
                    lock (_syncLock)
                    {
                        _grabbingDisabledUntilTime[cardType] = DateTime.Now.AddMinutes(resetIntervalMinutes);
                        RemoveServicesListByType(_servicesToGrabByType, cardType);
                        RemoveServicesListByType(_servicesGrabbedByType, cardType);
                        RemoveServicesListByType(_servicesFailedToGrabByType, cardType);
                    }
                    ICardController cardController = Common.IoC.Get<ICardController>();
                    Card card = cardController.Cards.First(c => c.CardId == cardId);
                    Logger.Verbose("EPG: No services left to grab for card {0}, resetting list to resume after {1}", card.Name, _grabbingDisabledUntilTime[cardType]);
                }
            }

            return result;
        }

        /// <summary>
        /// Drops the entry so GetServicesToGrabByCardType reloads it on the next request.
        /// </summary>
        private void RemoveServicesListByType(Dictionary<CardType, List<Service>> listByType, CardType cardType)
        {
            if (listByType.ContainsKey(cardType))
            {
                listByType.Remove(cardType);
            }
        }

        /// <summary>
        /// Acts only on a service handed out in the current cycle; an unknown card type or service
        /// id is ignored. On the first failure the service goes to the end of the to-grab list and
        /// any pause is lifted so it can be retried at once. A service already in the failed list
        /// stays out until the cycle resets.
        /// </summary>
        public void CouldNotGrabEpgOnService(Guid cardId, CardType cardType, Guid serviceId)
        {
            lock (_syncLock)
            {
                if (_servicesGrabbedByType.ContainsKey(cardType))
                {
                    Service service = _servicesGrabbedByType[cardType].Find(s => s.ServiceId == serviceId);
                    if (service != null)
                    {
                        if (!_servicesFailedToGrabByType.ContainsKey(cardType))
                        {
                            _servicesFailedToGrabByType[cardType] = new List<Service>();
                        }
                        if (_servicesFailedToGrabByType[cardType].Find(s => s.ServiceId == service.ServiceId) == null)
                        {
                            // First time retry right away
                            Logger.Verbose("EPG: card {0} could not grab service {1}, requeuing to retry...", cardId, serviceId);
                            _servicesFailedToGrabByType[cardType].Add(service);
                            // Add the failed one back to the re-grab list
                            _servicesToGrabByType[cardType].Add(service);
                            // Remove the grabbing disabled for this card type
                            if (_grabbingDisabledUntilTime.ContainsKey(cardType))
                            {
                                _grabbingDisabledUntilTime.Remove(cardType);
                            }
                        }
                        else
                        {
                            Logger.Verbose("EPG: card {0} could not grab service {1}, skipping...", cardId, serviceId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Afterwards the next call for each card type reloads its services and is not paused.
        /// </summary>
        public void ClearCache()
        {
            lock (_syncLock)
            {
                _servicesToGrabByType.Clear();
                _servicesGrabbedByType.Clear();
                _servicesFailedToGrabByType.Clear();
                _grabbingDisabledUntilTime.Clear();
            }
        }

        /// <summary>
        /// Loads lazily per card type. Callers must hold _syncLock, because the stored list itself
        /// is returned and then modified.
        /// </summary>
        private List<Service> GetServicesToGrabByCardType(CardType cardType)
        {
            if (!_servicesToGrabByType.ContainsKey(cardType))
            {
                List<Service> services = ServicesFacade.GetServicesToGrabByCardType(cardType);
                _servicesToGrabByType[cardType] = services;
            }
            return _servicesToGrabByType[cardType];
        }

        /// <summary>
        /// Grabbing needs the pause for this type to have passed and the card to be free. When
        /// GrabEpgDurationHours is under 24, the current time must also fall in the daily window.
        /// </summary>
        private bool IsGrabbingAllowed(Guid cardId, CardType cardType)
        {
            bool result = (!_grabbingDisabledUntilTime.ContainsKey(cardType) || DateTime.Now > _grabbingDisabledUntilTime[cardType]) && CheckGrabbingAllowedOnCard(cardId);
            if (result)
            {
                // For a set duration only.
                int durationHours = ConfigurationFacade.GetIntValue("GrabEpgDurationHours");
                if (durationHours < 24)
                {
                    int startHour = ConfigurationFacade.GetIntValue("GrabEpgStartHour");
                    DateTime dayStart = DateTime.Today.AddHours(startHour);
                    DateTime dayEnd = dayStart.AddHours(durationHours);
                    // Example: start hour 22 and duration 4 give today 22:00 to tomorrow 02:00. At
                    // 01:00 the time is before today's start, so the window shifts to yesterday
                    // 22:00 to today 02:00 and grabbing is allowed; at 03:00 that shifted window
                    // has already ended.
                    if (DateTime.Now < dayStart)
                    {
                        // Before start of day, so period started yesterday
                        dayStart = dayStart.AddDays(-1);
                        dayEnd = dayEnd.AddDays(-1);
                    }
                    result = (dayStart <= DateTime.Now && DateTime.Now <= dayEnd);
                }
            }
            return result;
        }

        private static bool CheckGrabbingAllowedOnCard(Guid cardId)
        {
            ICardController cardController = Common.IoC.Get<ICardController>();
            var card = cardController.EnabledCards.SingleOrDefault(c => c.CardId == cardId);
            if (card == null)
            {
                return false;
            }

            // Unless grabbing on live TV and recordings is enabled, any other enabled card with a
            // stream other than EPG-only blocks grabbing.
            if (!ConfigurationFacade.GetBooleanValue("GrabEpgOnLiveTvAndRecordings"))
            {
                foreach (var otherCard in cardController.EnabledCards)
                {
                    if (otherCard.CardId != cardId &&
                        cardController.GetActiveStreams(otherCard.CardId).Any(s => s.Type != CardStreamType.EpgOnly))
                    {
                        return false;
                    }
                }
            }

            // Cards sharing this card's hybrid key, this card included, block grabbing while they
            // have any active stream, EPG-only ones too.
            if (card.HybridUniqueKey != null)
            {
                foreach (var otherCard in cardController.EnabledCards)
                {
                    if (otherCard.HybridUniqueKey == card.HybridUniqueKey && cardController.GetActiveStreams(otherCard.CardId).Any())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
