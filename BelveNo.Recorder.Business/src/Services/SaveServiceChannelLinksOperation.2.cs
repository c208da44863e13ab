/*
 * Applies a batch of service-channel link changes: deletions first, then saves, inside one
 * transactional context. The first overload creates the context and commits it, so all changes
 * land together. The second overload does the work on a caller's context and leaves the commit to
 * that caller. The returned list holds the requested links that were not stored because their
 * channel already had a link. The linked-services cache is cleared afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
    class SaveServiceChannelLinksOperation :  DbOperation
    {
        public IList<ServiceChannelLink> Execute(IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities(true))
            {
                IList<ServiceChannelLink> insertedLinks = Execute(db, channelLinksToSave, channelLinksToDelete);
                // The commit is reached only if the work finished without throwing.
                db.CommitTransaction();
                return insertedLinks;
            }
        }

        public IList<ServiceChannelLink> Execute(RecorderTunerEntities db, IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
        {
            List<ServiceChannelLink> insertedLinks = new List<ServiceChannelLink>();

            // A deletion needs both ServiceId and LinkedChannelId to match, and only the first
            // matching row is removed. Entries with no match are skipped. Submitting before the
            // save loop keeps the lookups below from finding the removed rows.
            if ((channelLinksToDelete != null) && (channelLinksToDelete.Count > 0))
            {
                foreach (ServiceChannelLink channelLinkToDelete in channelLinksToDelete)
                {
                    ServiceChannelLink existingLink = (from cl in db.ServiceChannelLinks
                                                       where cl.ServiceId == channelLinkToDelete.ServiceId
                                                          && cl.LinkedChannelId == channelLinkToDelete.LinkedChannelId
                                                       select cl).FirstOrDefault<ServiceChannelLink>();
                    if (existingLink != null)
                    {
                        db.ServiceChannelLinks.DeleteOnSubmit(existingLink);
                    }
                }
                db.SubmitChanges();
            }

            if ((channelLinksToSave != null) && (channelLinksToSave.Count > 0))
            {
                foreach (ServiceChannelLink channelLink in channelLinksToSave)
                {
                    ServiceChannelLink existingServiceLink = (from cl in db.ServiceChannelLinks
                                                              where cl.ServiceId == channelLink.ServiceId
                                                              select cl).FirstOrDefault<ServiceChannelLink>();
                    ServiceChannelLink existingChannelLink = (from cl in db.ServiceChannelLinks
                                                              where cl.LinkedChannelId == channelLink.LinkedChannelId
                                                              select cl).FirstOrDefault<ServiceChannelLink>();
                    // If service S is linked to A and the request is S→B, there are two outcomes.
                    // If channel B already has a link, the request goes into the returned list and
                    // nothing changes. Otherwise S→A is deleted and S→B is inserted. A request
                    // that matches the existing link, such as S→A, is skipped.
                    if ((existingServiceLink == null) || (existingServiceLink.LinkedChannelId != channelLink.LinkedChannelId))
                    {
                        if (existingChannelLink != null)
                        {
                            insertedLinks.Add(channelLink);
                        }
                        else
                        {
                            if (existingServiceLink != null)
                            {
                                db.ServiceChannelLinks.DeleteOnSubmit(existingServiceLink);
                                // The old row is removed in its own submit before the insert, so
                                // the service is not stored with two links at once.
                                db.SubmitChanges();
                            }
                            db.ServiceChannelLinks.InsertOnSubmit(channelLink);
                            db.SubmitChanges();
                        }
                    }
                }
            }

            // The cache is cleared on every call, even when no row changed.
            RecorderTuner.LinkedServicesCache.Invalidate();

            return insertedLinks;
        }
    }
}
