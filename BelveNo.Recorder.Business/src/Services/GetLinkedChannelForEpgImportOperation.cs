/*
 * Resolves the channel linked to a broadcast service, given by card type, ONID, TSID and SID, for
 * EPG import. Execute first checks the process-wide MemoryCache under a key built from these four
 * values. Only on a miss does it open a RecorderDatabase and have GetLinkedChannelId query that
 * card type's tuning table. Found ids are cached for five minutes, but a miss is not cached and is
 * queried again on each call.
 */
using System;
using System.Runtime.Caching;
using NPoco;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
  /// <summary>
  /// A simple DB operation to find a channel by the EIT service ID.
  /// </summary>
  class GetLinkedChannelForEpgImportOperation : DbOperation
  {
    /// <summary>
    /// Executes this DB operation.
    /// </summary>
    public Guid? Execute(CardType cardType, int onid, int tsid, int sid)
    {
      Guid? channelId = null;

      // All four values go into the key, so services with equal ONID, TSID and SID on different
      // card types are cached apart.
      string serviceKey = String.Format("LinkedChannelForEpg-{0}-{1}-{2}-{3}",
        (int)cardType, onid, tsid, sid);
      channelId = (Guid?)MemoryCache.Default.Get(serviceKey);
      if (!channelId.HasValue)
      {
        using (var db = new RecorderDatabase())
        {
          if (cardType == CardType.Atsc)
          {
            channelId = GetLinkedChannelId(db, "AtscTuning", onid, tsid, sid);
          }
          else if (cardType == CardType.DvbC)
          {
            channelId = GetLinkedChannelId(db, "DvbCTuning", onid, tsid, sid);
          }
          else if (cardType == CardType.DvbS)
          {
            channelId = GetLinkedChannelId(db, "DvbSTuning", onid, tsid, sid);
          }
          else if (cardType == CardType.DvbT)
          {
            channelId = GetLinkedChannelId(db, "DvbTTuning", onid, tsid, sid);
          }
        }
        if (channelId != null)
        {
          MemoryCache.Default.Set(serviceKey, channelId,
            new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(5) });
        }
      }
      return channelId;
    }

    private static Guid? GetLinkedChannelId(RecorderDatabase db, string tuningTableName, int onid, int tsid, int sid)
    {
      // Only rows with IncludeInEpg set count. With several matches ExecuteScalar returns the
      // first row's id, and with none it returns null.
      return db.Context.ExecuteScalar<Guid?>(
        Sql.Builder.Select("ServiceChannelLink.LinkedChannelId")
          .From(tuningTableName)
          .InnerJoin("ServiceChannelLink").On(tuningTableName + ".ServiceId = ServiceChannelLink.ServiceId")
          .Where(tuningTableName + ".ONID = @0", onid)
          .Where(tuningTableName + ".TSID = @0", tsid)
          .Where(tuningTableName + ".SID = @0", sid)
          .Where(tuningTableName + ".IncludeInEpg = 1")
      );
    }
  }
}
