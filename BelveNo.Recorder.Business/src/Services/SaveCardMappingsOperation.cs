/*
 * Applies mapping changes for one card. Services matching the filter have their state flipped,
 * then the explicit unmap and map id lists are applied in that order. Each step writes in chunks
 * of 500 ids, and each chunk has its own transaction, so a failure partway through leaves the
 * earlier chunks committed. The linked-services cache is invalidated only when at least one step
 * ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class SaveCardMappingsOperation : DbOperation
  {
    public void Execute(Guid targetCardId, CardMappingFilter filter, IList<Guid> serviceIdsToMap, IList<Guid> serviceIdsToUnmap)
    {
      bool processed = false;
      if (filter != null)
      {
        // Change paging parameters, we must get us all services.
        filter.MaxResults = Int32.MaxValue;

        int totalCount;
        // The caller's filter object keeps the raised MaxResults after this call.
        var services = new GetServicesByCardMappingFilterOperation().Execute(filter, out totalCount);
        if (services.Count > 0)
        {
          var servicesToProcess = services.Select(ss => ss.ServiceId).ToList();
          if (!filter.Mapped)
          {
            // Ids in the explicit map list are mapped below; mapping them here too would insert them twice.
            servicesToProcess = servicesToProcess.Except(serviceIdsToMap).ToList();
          }
          // A filter over mapped services unmaps them, and a filter over unmapped services maps
          // them.
          ProcessMappings(targetCardId, servicesToProcess, !filter.Mapped);
          processed = true;
        }
      }

      // Unmaps run before maps, so an id that appears in both lists ends up mapped.
      if (serviceIdsToUnmap.Count > 0)
      {
        ProcessMappings(targetCardId, serviceIdsToUnmap, false);
        processed = true;
      }

      if (serviceIdsToMap.Count > 0)
      {
        ProcessMappings(targetCardId, serviceIdsToMap, true);
        processed = true;
      }

      if (processed)
      {
        RecorderService.LinkedServicesCache.Invalidate();
      }
    }

    private static void ProcessMappings(Guid targetCardId, IList<Guid> servicesIds, bool map)
    {
      int offset = 0;
      while (true)
      {
        // Example: 1,200 ids are written in chunks of 500, 500 and 200, then an empty chunk ends
        // the loop. An empty list exits at once.
        var subList = servicesIds.Skip(offset).Take(500).ToList();
        if (subList.Count == 0)
        {
          break;
        }

        using (var db = new RecorderDatabase(true))
        {
          if (map) // Map subList
          {
            List<CardService> cardServices = new List<CardService>();
            subList.ForEach(id => cardServices.Add(new CardService() { CardId = targetCardId, ServiceId = id }));
            db.Context.InsertBulk<CardService>(cardServices);
          }
          else // Unmap subList
          {
            // The chunk array is expanded into the IN list's parameters, and the chunk size keeps
            // that list to at most 500 values.
            db.Context.Delete<CardService>(NPoco.Sql.Builder.Where("ServiceId IN (@0)", subList.ToArray()).Where("CardId = @0", targetCardId));
          }
          db.CompleteTransaction();
        }

        offset = offset + subList.Count;
      }
    }
  }
}
