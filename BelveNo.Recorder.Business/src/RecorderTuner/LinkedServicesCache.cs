/*
 * Caches, per channel id, the service linked to a channel and the cards that can receive it, so
 * repeated lookups avoid the facades. Invalidate is static and only raises a flag. The next read
 * through CheckInvalidated clears the dictionary and lowers the flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;

using BelveNo.DataContracts;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.RecorderTuner
{
  internal class LinkedServicesCache
  {
    private static bool _invalidated = false;
    private Dictionary<Guid, LinkedService> _linkedServices = new Dictionary<Guid, LinkedService>();

    public static void Invalidate()
    {
      _invalidated = true;
    }

    public LinkedService GetLinkedService(ChannelType channelType, Guid channelId)
    {
      CheckInvalidated();

      LinkedService linkedService;
      if (_linkedServices.TryGetValue(channelId, out linkedService))
      {
        // Entries with DateTime.MaxValue, as set below, never pass this check, so they stay until
        // invalidation.
        if (DateTime.Now < linkedService.ExpirationTime)
        {
          return linkedService;
        }
        _linkedServices.Remove(channelId);
      }

      // A null result is cached too, so a channel without a linked service is not looked up again
      // until invalidation.
      Service service = ServicesFacade.GetLinkedService(channelId);

      linkedService = new LinkedService()
        {
          Service = service,
          ExpirationTime = DateTime.MaxValue // checked at each read (watch out with this setting!)
        };

      _linkedServices[channelId] = linkedService;

      return linkedService;
    }

    public List<Card> GetCardsAndServiceForChannel(Channel channel, out LinkedService linkedService)
    {
      CheckInvalidated();

      List<Card> cards = new List<Card>();
      linkedService = GetLinkedService(channel.ChannelType, channel.ChannelId);
      if (linkedService.Service != null)
      {
        // Cards are loaded lazily on first request, with enabledOnly set to true, and are then
        // kept on the cached entry.
        if (linkedService.Cards == null)
        {
          linkedService.Cards = CardsFacade.GetCardsForService(linkedService.Service.ServiceId, true);
        }

        // The cached cards are copied into a new list, so callers changing the returned list leave
        // the cache untouched.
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
