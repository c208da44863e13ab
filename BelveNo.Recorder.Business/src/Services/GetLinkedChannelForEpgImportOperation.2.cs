/*
 * Finds the channel linked to a broadcast service for EPG import, identified by card type and the
 * ONID/TSID/SID triple, with a five-minute MemoryCache entry in front of a database query. On a
 * cache miss it opens a RecorderTunerEntities context, picks the tuning table for the card type,
 * joins it to ServiceChannelLinks on ServiceId and keeps only tunings marked IncludeInEpg. Only
 * found ids are cached, so a lookup that finds nothing goes back to the database on every call.
 */
using System;
using System.Linq;
using System.Runtime.Caching;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetLinkedChannelForEpgImportOperation : DbOperation
    {
        #region Public methods

        public System.Guid? Execute(CardType cardType, int onid, int tsid, int sid)
        {
            System.Guid? retval = null;
            // The card type is part of the key, so the same triple tuned on different card types
            // gets separate entries: onid 1, tsid 2, sid 3 gives "LinkedChannelForEpg-<card type
            // number>-1-2-3".
            string key = String.Format("LinkedChannelForEpg-{0}-{1}-{2}-{3}", (int)cardType, onid, tsid, sid);
            // On a miss Get returns null, and casting that to Guid? gives a value with HasValue
            // false.
            retval = (System.Guid?)MemoryCache.Default.Get(key);
            if (!retval.HasValue)
            {
                using (RecorderTunerEntities db = new RecorderTunerEntities())
                {
                    // Card types are matched with ==, so a combined flag value or any other type
                    // matches no branch and leaves retval null.
                    if (cardType == CardType.Atsc)
                    {
                        // SingleOrDefault throws if more than one joined row matches the triple.
                        retval = (from t in db.AtscTunings
                                  join l in db.ServiceChannelLinks on t.ServiceId equals l.ServiceId
                                  where t.ONID == onid && t.TSID == tsid && t.SID == sid && t.IncludeInEpg
                                  select l.LinkedChannelId).SingleOrDefault();
                    }
                    else if (cardType == CardType.DvbC)
                    {
                        retval = (from t in db.DvbCTunings
                                  join l in db.ServiceChannelLinks on t.ServiceId equals l.ServiceId
                                  where t.ONID == onid && t.TSID == tsid && t.SID == sid && t.IncludeInEpg
                                  select l.LinkedChannelId).SingleOrDefault();
                    }
                    else if (cardType == CardType.DvbS)
                    {
                        retval = (from t in db.DvbSTunings
                                  join l in db.ServiceChannelLinks on t.ServiceId equals l.ServiceId
                                  where t.ONID == onid && t.TSID == tsid && t.SID == sid && t.IncludeInEpg
                                  select l.LinkedChannelId).SingleOrDefault();
                    }
                    else if (cardType == CardType.DvbT)
                    {
                        retval = (from t in db.DvbTTunings
                                  join l in db.ServiceChannelLinks on t.ServiceId equals l.ServiceId
                                  where t.ONID == onid && t.TSID == tsid && t.SID == sid && t.IncludeInEpg
                                  select l.LinkedChannelId).SingleOrDefault();
                    }
                }
                if (retval.HasValue)
                {
                    // The absolute expiry is 300 seconds from now, so a changed link is picked up
                    // within five minutes at most.
                    MemoryCache.Default.Set(key, retval, new CacheItemPolicy() { AbsoluteExpiration = System.DateTimeOffset.Now.AddSeconds(5 * 60) });
                }
            }
            return retval;
        }

        #endregion
    }
}
