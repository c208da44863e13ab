/*
 * Applies a batch of service-to-channel link deletions and then insertions. A channel may be held
 * by at most one link, and an existing link is not overwritten. The first overload runs the work
 * on a new database, commits it, and then invalidates the linked-services cache. The second
 * overload does the row changes on a database the caller supplies and returns the links it had to
 * skip.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  internal class SaveServiceChannelLinksOperation : DbOperation
  {
    public IList<ServiceChannelLink> Execute(IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
    {
      IList<ServiceChannelLink> channelLinksSaved;
      // CompleteTransaction is reached only if Execute returns normally, so an exception skips the
      // commit step.
      using (var db = new Data.RecorderDatabase(true))
      {
        channelLinksSaved = this.Execute(db, channelLinksToSave, channelLinksToDelete);
        db.CompleteTransaction();
      }
      // The cache is invalidated after the database is disposed, so later reads of linked services
      // reload from the stored links.
      RecorderService.LinkedServicesCache.Invalidate();
      return channelLinksSaved;
    }

    public IList<ServiceChannelLink> Execute(Data.RecorderDatabase db, IList<ServiceChannelLink> channelLinksToSave, IList<ServiceChannelLink> channelLinksToDelete)
    {
      // This list collects only links that were skipped because their channel was already linked.
      // It does not collect the links that were inserted.
      var channelLinksSaved = new List<ServiceChannelLink>();
      ServiceChannelLink existingChannelLink;
      ServiceChannelLink matchingServiceChannelLink;
      // Deletions run before saves, so a channel freed in this call can be relinked by a save in
      // the same call.
      if (channelLinksToDelete != null && channelLinksToDelete.Count > 0)
      {
        foreach (var channelLinkToDelete in channelLinksToDelete)
        {
          db.Context.DeleteWhere<ServiceChannelLink>(cl => cl.ServiceId == channelLinkToDelete.ServiceId
                                                           && cl.LinkedChannelId == channelLinkToDelete.LinkedChannelId);
        }
      }

      if (channelLinksToSave != null && channelLinksToSave.Count > 0)
      {
        foreach (var channelLink in channelLinksToSave)
        {
          // existingChannelLink is this service's current link, if any. matchingServiceChannelLink
          // is any link already using the requested channel.
          existingChannelLink = db.Context.FetchWhere<ServiceChannelLink>(cl => cl.ServiceId == channelLink.ServiceId).FirstOrDefault();
          matchingServiceChannelLink = db.Context.FetchWhere<ServiceChannelLink>(cl => cl.LinkedChannelId == channelLink.LinkedChannelId).FirstOrDefault();

          // Check to see if this is really an update.
          if (existingChannelLink != null
            && existingChannelLink.LinkedChannelId == channelLink.LinkedChannelId)
          {
            continue;   // Nothing to do, it didn't change.
          }

          // Don't overwrite an existing link.
          if (matchingServiceChannelLink != null)
          {
            // Add it to the list of unsaved items.
            channelLinksSaved.Add(channelLink);
            continue;
          }

          // Remove link if one already exists.
          if (existingChannelLink != null)
          {
            // A service keeps one link. For example, if service A is linked to channel 1 and a
            // save asks for channel 2 while channel 2 is free, the link to channel 1 is deleted
            // and the link to channel 2 is inserted.
            db.Context.Delete(existingChannelLink);
          }

          db.Context.Insert(channelLink);
        }
      }
      return channelLinksSaved;
    }
  }
}
