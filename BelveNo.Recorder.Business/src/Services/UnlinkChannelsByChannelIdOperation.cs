/*
 * Deletes every service-channel link whose LinkedChannelId matches one of the given ids, with one
 * delete per id inside a single transaction, then invalidates the linked-services cache. An empty
 * list still completes the transaction and invalidates the cache.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Services
{
    using Data;

    internal class UnlinkChannelsByChannelIdOperation : DbOperation
    {
        public void Execute(IList<Guid> linkedCoreChannelIds)
        {
            using (var db = new RecorderDatabase(true))
            {
                foreach (var linkedCoreChannelId in linkedCoreChannelIds)
                {
                    db.Context.Delete<DataContracts.ServiceChannelLink>(NPoco.Sql.Builder.Where("LinkedChannelId = @0", linkedCoreChannelId));
                }

                db.CompleteTransaction();
            }

            RecorderService.LinkedServicesCache.Invalidate();
        }
    }
}
