/*
 * Copies Service objects between their data-contract and business-entity forms, in both
 * directions, either one object or a whole collection at a time. Each single-object method builds
 * a new target and copies the scalar fields. It hands each non-null tuning and channel-link
 * sub-object to that sub-object's own translator, so a service converts together with its nested
 * parts in one call. The collection methods loop over their input and call the single-object
 * method for each item, keeping the input order. Every method returns null for a null input, so
 * callers must check the result before using it.
 */
using System.Collections.Generic;
using System.Data.Linq;

namespace BelveNo.Recorder.EntityTranslators
{
    /// <summary>
    /// Extension method class to convert DataContracts to Entities and vice versa.
    /// </summary>
    public static class ServiceTranslators
    {
        /// <summary>
        /// Converts a Service to a Service data base entity.
        /// </summary>
        /// <param name="toTranslate">DataContract</param>
        public static BelveNo.Recorder.BusinessEntities.Service ToBusinessEntity(this BelveNo.Recorder.DataContracts.Service toTranslate)
        {
            BelveNo.Recorder.BusinessEntities.Service toReturn = null;

            // A null contract gives null back rather than an exception. Because this is an
            // extension method, it can be called on a null reference.
            if (toTranslate != null)
            {
                toReturn = new BelveNo.Recorder.BusinessEntities.Service();
                // Each sub-object is translated only when it is present. When one is missing, the
                // property keeps whatever the new entity's constructor set.
                if (toTranslate.AtscTuning != null)
                {
                    toReturn.AtscTuning = toTranslate.AtscTuning.ToBusinessEntity();
                }
                toReturn.DisplayName = toTranslate.DisplayName;
                if (toTranslate.DvbCTuning != null)
                {
                    toReturn.DvbCTuning = toTranslate.DvbCTuning.ToBusinessEntity();
                }
                if (toTranslate.DvbSTuning != null)
                {
                    toReturn.DvbSTuning = toTranslate.DvbSTuning.ToBusinessEntity();
                }
                if (toTranslate.DvbTTuning != null)
                {
                    toReturn.DvbTTuning = toTranslate.DvbTTuning.ToBusinessEntity();
                }
                toReturn.LastScanUpdateTime = toTranslate.LastScanUpdateTime;
                toReturn.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
                toReturn.Sequence = toTranslate.Sequence;
                // Uses ServiceChannelLinkTranslators.ToBusinessEntity, which copies the linked
                // channel id, the linked channel name and the service id into a new link entity.
                if ( toTranslate.ServiceChannelLink != null )
                {
                    toReturn.ServiceChannelLink = toTranslate.ServiceChannelLink.ToBusinessEntity();
                }
                toReturn.ServiceId = toTranslate.ServiceId;
                toReturn.ServiceType = toTranslate.ServiceType;
                toReturn.TuningFlags = toTranslate.TuningFlags;
                toReturn.Visible = toTranslate.Visible;
            }

            return toReturn;
        }

        /// <summary>
        /// Converts a list of Services to a collection of Service database entities.
        /// </summary>
        /// <param name="toTranslate">DataContracts</param>
        public static EntitySet<BelveNo.Recorder.BusinessEntities.Service> ToBusinessEntities(this IList<BelveNo.Recorder.DataContracts.Service> toTranslate)
        {
            EntitySet<BelveNo.Recorder.BusinessEntities.Service> toReturn = null;

            // A null list returns null, while an empty list returns an empty EntitySet, so callers
            // can tell "nothing given" apart from "none given".
            if (toTranslate != null)
            {
                toReturn = new EntitySet<BelveNo.Recorder.BusinessEntities.Service>();
                foreach (BelveNo.Recorder.DataContracts.Service service in toTranslate)
                {
                    // Items are added in input order, so contracts [A, B] become entities [A',
                    // B'].
                    toReturn.Add(service.ToBusinessEntity());
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a service to a Service DataContract.
        /// </summary>
        /// <param name="toTranslate">BusinessEntity</param>
        public static BelveNo.Recorder.DataContracts.Service ToDataContract(this BelveNo.Recorder.BusinessEntities.Service toTranslate)
        {
            BelveNo.Recorder.DataContracts.Service toReturn = null;
            // Same null rule as ToBusinessEntity: a null entity gives a null contract.
            if (toTranslate != null)
            {
                toReturn = new BelveNo.Recorder.DataContracts.Service();
                if (toTranslate.AtscTuning != null)
                {
                    toReturn.AtscTuning = toTranslate.AtscTuning.ToDataContract();
                }
                toReturn.DisplayName = toTranslate.DisplayName;
                if (toTranslate.DvbCTuning != null)
                {
                    toReturn.DvbCTuning = toTranslate.DvbCTuning.ToDataContract();
                }
                if (toTranslate.DvbSTuning != null)
                {
                    toReturn.DvbSTuning = toTranslate.DvbSTuning.ToDataContract();
                }
                if (toTranslate.DvbTTuning != null)
                {
                    toReturn.DvbTTuning = toTranslate.DvbTTuning.ToDataContract();
                }
                toReturn.LastScanUpdateTime = toTranslate.LastScanUpdateTime;
                toReturn.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
                toReturn.Sequence = toTranslate.Sequence;
                if (toTranslate.ServiceChannelLink != null)
                {
                    // Uses ServiceChannelLinkTranslators.ToDataContract, which also marks the
                    // nested link as unmodified.
                    toReturn.ServiceChannelLink = toTranslate.ServiceChannelLink.ToDataContract();
                }
                toReturn.ServiceId = toTranslate.ServiceId;
                toReturn.ServiceType = toTranslate.ServiceType;
                toReturn.TuningFlags = toTranslate.TuningFlags;
                toReturn.Visible = toTranslate.Visible;
                // The freshly built contract is marked as unmodified. ToBusinessEntity never reads
                // this flag, so it does not carry over when converting back.
                toReturn.IsModified = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a collection of Service database entities to a list of Services.
        /// </summary>
        /// <param name="toTranslate">Entities</param>
        public static List<BelveNo.Recorder.DataContracts.Service> ToDataContracts(this EntitySet<BelveNo.Recorder.BusinessEntities.Service> toTranslate)
        {
            // Both ToDataContracts overloads build the same list. EntitySet implements IList, and
            // an EntitySet argument binds to this overload because it is the more specific type.
            List<BelveNo.Recorder.DataContracts.Service> toReturn = null;
            if (toTranslate != null)
            {
                toReturn = new List<BelveNo.Recorder.DataContracts.Service>();
                foreach (BelveNo.Recorder.BusinessEntities.Service service in toTranslate)
                {
                    toReturn.Add(service.ToDataContract());
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Converts a list of Service database entities to a list of Services.
        /// </summary>
        /// <param name="toTranslate">Entities</param>
        public static List<BelveNo.Recorder.DataContracts.Service> ToDataContracts(this IList<BelveNo.Recorder.BusinessEntities.Service> toTranslate)
        {
            List<BelveNo.Recorder.DataContracts.Service> toReturn = null;
            if (toTranslate != null)
            {
                // A new list is created on every call, so changing the result does not alter the
                // entity list it came from.
                toReturn = new List<BelveNo.Recorder.DataContracts.Service>();
                foreach (BelveNo.Recorder.BusinessEntities.Service service in toTranslate)
                {
                    // A null element in the input is passed to ToDataContract, which returns null
                    // for it, so the output then holds a null entry at that position.
                    toReturn.Add(service.ToDataContract());
                }
            }
            return toReturn;
        }
    }
}
