/*
 * Deletes services and the tuning, channel-link and card-service rows tied to them by service id.
 * It works in batches of ten ids, each committed in its own transaction, and invalidates the
 * linked-services cache once after all batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.RecorderTuner;
using BelveNo.DataContracts;
namespace BelveNo.Recorder.Business.Services
{
  internal class DeleteServicesOperation : Operation
  {
    private const int _batchSize = 10;

    public void Execute(IList<Guid> serviceIds)
    {
      int offset = 0;
      // An empty list skips the loop and only invalidates the cache.
      while (offset < serviceIds.Count)
      {
        // Filter to a specific batch size, so child delete statements don't overload.
        List<Guid> ids = serviceIds.Skip(offset).Take(_batchSize).ToList();

        using (RecorderTunerEntities tunerdb = new RecorderTunerEntities(true))
        {
          // Child rows are queued for deletion before the services they reference.
          tunerdb.AtscTunings.DeleteAllOnSubmit(tunerdb.AtscTunings.Where(t => ids.Contains(t.ServiceId)));
          tunerdb.DvbCTunings.DeleteAllOnSubmit(tunerdb.DvbCTunings.Where(t => ids.Contains(t.ServiceId)));
          tunerdb.DvbSTunings.DeleteAllOnSubmit(tunerdb.DvbSTunings.Where(t => ids.Contains(t.ServiceId)));
          tunerdb.DvbTTunings.DeleteAllOnSubmit(tunerdb.DvbTTunings.Where(t => ids.Contains(t.ServiceId)));
          tunerdb.ServiceChannelLinks.DeleteAllOnSubmit(tunerdb.ServiceChannelLinks.Where(l => ids.Contains(l.ServiceId)));
          tunerdb.CardServices.DeleteAllOnSubmit(tunerdb.CardServices.Where(cs => ids.Contains(cs.ServiceId)));
          tunerdb.Services.DeleteAllOnSubmit(tunerdb.Services.Where(s => ids.Contains(s.ServiceId)));
          tunerdb.SubmitChanges();
          tunerdb.CommitTransaction();
        }
        // The offset advances by the actual batch size, so the loop ends exactly. For example, 25
        // ids give batches of 10, 10 and 5, and the offset goes 10, 20, 25.
        offset += ids.Count;
      }
      LinkedServicesCache.Invalidate();
    }
  }
}
