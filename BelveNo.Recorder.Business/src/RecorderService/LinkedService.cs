/*
 * Holds the service linked to a channel, its cards (filled lazily by LinkedServicesCache) and the
 * time after which the cache drops the entry.
 */
using System;
using System.Collections.Generic;

using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.RecorderService
{
    internal class LinkedService
    {
        public Service Service { get; set; }

        public IList<Card> Cards { get; set; }

        public DateTime ExpirationTime { get; set; }

        /// <summary>
        /// Returns null instead of throwing when no service is linked.
        /// </summary>
        public ITuning GetTuning(CardType cardType)
        {
            if (this.Service != null)
            {
                return this.Service.GetTuning(cardType);
            }
            return null;
        }
    }
}
