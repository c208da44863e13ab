using System.Collections.Generic;
using System.Data.Linq;

namespace BelveNo.Recorder.EntityTranslators
{
    /// <summary>
    /// Extension method class to convert DataContracts to Entities and vice versa.
    /// </summary>
    public static class ServiceChannelLinkTranslators
    {
        /// <summary>
        /// Converts an ServiceChannelLink to a ServiceChannelLink data base entity.
        /// </summary>
        /// <param name="toTranslate">DataContract</param>
        public static BelveNo.Recorder.BusinessEntities.ServiceChannelLink ToBusinessEntity(this BelveNo.Recorder.DataContracts.ServiceChannelLink toTranslate)
        {
            // Only the linked channel id, its name and the service id are carried over; a null
            // contract yields null.
            BelveNo.Recorder.BusinessEntities.ServiceChannelLink toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new BelveNo.Recorder.BusinessEntities.ServiceChannelLink();
                toReturn.LinkedChannelId = toTranslate.LinkedChannelId;
                toReturn.LinkedChannelName = toTranslate.LinkedChannelName;
                toReturn.ServiceId = toTranslate.ServiceId;
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a list of ServiceChannelLinks to a collection of ServiceChannelLink database entities.
        /// </summary>
        /// <param name="toTranslate">DataContracts</param>
        public static EntitySet<BelveNo.Recorder.BusinessEntities.ServiceChannelLink> ToBusinessEntities(this IList<BelveNo.Recorder.DataContracts.ServiceChannelLink> toTranslate)
        {
            // A null list yields a null set, while an empty list yields an empty set.
            EntitySet<BelveNo.Recorder.BusinessEntities.ServiceChannelLink> toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new EntitySet<BelveNo.Recorder.BusinessEntities.ServiceChannelLink>();
                // Each element is added as translated, so a null element becomes a null entry in
                // the set.
                foreach (BelveNo.Recorder.DataContracts.ServiceChannelLink channel in toTranslate)
                {
                    toReturn.Add(channel.ToBusinessEntity());
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Converts an ServiceChannelLink to an ServiceChannelLink DataContract.
        /// </summary>
        /// <param name="toTranslate">BusinessEntity</param>
        public static BelveNo.Recorder.DataContracts.ServiceChannelLink ToDataContract(this BelveNo.Recorder.BusinessEntities.ServiceChannelLink toTranslate)
        {
            // A null entity yields a null contract rather than an empty one.
            BelveNo.Recorder.DataContracts.ServiceChannelLink toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new BelveNo.Recorder.DataContracts.ServiceChannelLink();
                toReturn.LinkedChannelId = toTranslate.LinkedChannelId;
                toReturn.LinkedChannelName = toTranslate.LinkedChannelName;
                toReturn.ServiceId = toTranslate.ServiceId;
                // Just loaded from storage, so the contract starts unmodified; client edits are
                // expected to set it later.
                toReturn.IsModified = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a collection of ServiceChannelLink database entities to a list of ServiceChannelLinks.
        /// </summary>
        /// <param name="toTranslate">BusinessEntities</param>
        public static List<BelveNo.Recorder.DataContracts.ServiceChannelLink> ToDataContracts(this EntitySet<BelveNo.Recorder.BusinessEntities.ServiceChannelLink> toTranslate)
        {
            // A null set yields a null list; otherwise one contract per entity, in enumeration
            // order.
            List<BelveNo.Recorder.DataContracts.ServiceChannelLink> toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new List<BelveNo.Recorder.DataContracts.ServiceChannelLink>();
                foreach (BelveNo.Recorder.BusinessEntities.ServiceChannelLink Channel in toTranslate) { toReturn.Add(Channel.ToDataContract()); }
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a list of ServiceChannelLink database entities to a list of ServiceChannelLinks.
        /// </summary>
        /// <param name="toTranslate">BusinessEntities</param>
        public static List<BelveNo.Recorder.DataContracts.ServiceChannelLink> ToDataContracts(this IList<BelveNo.Recorder.BusinessEntities.ServiceChannelLink> toTranslate)
        {
            // Mirrors the EntitySet overload for plain lists; a null input gives null, an empty
            // one an empty list.
            List<BelveNo.Recorder.DataContracts.ServiceChannelLink> toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new List<BelveNo.Recorder.DataContracts.ServiceChannelLink>();
                foreach (BelveNo.Recorder.BusinessEntities.ServiceChannelLink Channel in toTranslate)
                {
                    toReturn.Add(Channel.ToDataContract());
                }
            }
            return toReturn;
        }
    }
}
