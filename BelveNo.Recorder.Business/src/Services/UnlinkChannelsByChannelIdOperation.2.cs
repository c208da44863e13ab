/*
 * Deletes every service-to-channel link whose linked channel id is in the given list, then
 * invalidates the linked-services cache.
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
  internal class UnlinkChannelsByChannelIdOperation : DbOperation
  {
    public void Execute(IList<Guid> linkedCoreChannelIds)
    {
      using (RecorderTunerEntities tunerdb = new RecorderTunerEntities(true))
      {
        foreach (Guid coreChannelId in linkedCoreChannelIds)
        {
          tunerdb.ServiceChannelLinks.DeleteAllOnSubmit(tunerdb.ServiceChannelLinks.Where(c => c.LinkedChannelId == coreChannelId));
          // Changes are submitted once per channel id, but the transaction is committed only once,
          // after the loop.
          tunerdb.SubmitChanges();
        }
        tunerdb.CommitTransaction();
      }
      LinkedServicesCache.Invalidate();
    }
  }
}
