/*
 * Caches, per channel id, the service linked to that channel and the cards for that service,
 * asking RecorderAdminFacade only on a miss. Entries are created with an expiration of
 * DateTime.MaxValue, so in practice they leave only through Invalidate. Invalidate sets a flag,
 * and the next lookup acts on it by clearing the dictionary.
 */
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.RecorderService
{
    internal class LinkedServicesCache
    {
        private Dictionary<Guid, LinkedService> _linkedServices = new Dictionary<Guid, LinkedService>();

        /// <summary>
        /// The flag is static and so shared by all instances, while each instance holds its own
        /// dictionary; the first instance that checks the flag clears its entries and resets it.
        /// </summary>
        private static bool _invalidated;
        public static void Invalidate()
        {
            _invalidated = true;
        }

        public LinkedService GetLinkedService(ChannelType channelType, Guid channelId)
        {
            this.CheckInvalidated();

            LinkedService linkedService;

            if (_linkedServices.TryGetValue(channelId, out linkedService))
            {
                if (DateTime.Now < linkedService.ExpirationTime)
                {
                    return linkedService;
                }
                _linkedServices.Remove(channelId);
            }

            // The result is cached even when Service is null, so callers check Service before
            // using it.
            Service service = RecorderAdminFacade.GetLinkedService(channelId);

            linkedService = new LinkedService()
            {
                Service = service,
                ExpirationTime = DateTime.MaxValue
            };
            _linkedServices[channelId] = linkedService;

            return linkedService;
        }

        public List<Card> GetCardsAndServiceForChannel(Channel channel, out LinkedService linkedService)
        {
            this.CheckInvalidated();

            var cards = new List<Card>();
            linkedService = this.GetLinkedService(channel.ChannelType, channel.ChannelId);
            if (linkedService.Service != null)
            {
                if (linkedService.Cards == null)
                {
                    // Cards are fetched once per cached entry; copying them into a new list keeps
                    // callers from changing the cached list.
                    linkedService.Cards = RecorderAdminFacade.GetCardsForService(linkedService.Service.ServiceId, true);
                }
                cards.AddRange(linkedService.Cards);
            }
            return cards;
        }

        private void CheckInvalidated()
        {
            if (_invalidated)
            {
                _linkedServices.Clear();
                _invalidated = false;
            }
        }
    }
}
