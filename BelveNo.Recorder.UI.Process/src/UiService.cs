using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process
{
    /// <summary>
    /// Class that is used for the Service UI lists, allows for setting the DisplayName property.
    /// </summary>
    public class UiService
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="service">The Service that is wrapped by the UI class.</param>
        public UiService(Service service)
        {
            // The wrapped Service is not null-checked; every getter below dereferences it, so a
            // null service fails on first read, not here.
            this.Service = service;
            this.LinkedChannelIsUpdated = false;
            this.LinkedChannelIsDeleted = false;
            // CoreChannelGroupName starts empty rather than null; LinkedChannelMustBeCreated is
            // left at its default of false.
            this.CoreChannelGroupName = String.Empty;
        }

        /// <summary>
        /// Gets the Service object.
        /// </summary>
        public Service Service
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ServiceId (also used for sorting).
        /// </summary>
        public Guid ServiceId
        {
            get { return this.Service.ServiceId; }
        }

        /// <summary>
        /// Gets the ServiceType.
        /// </summary>
        public ServiceType ServiceType
        {
            get { return this.Service.ServiceType; }
        }

        /// <summary>
        /// Gets the logical channel number.
        /// </summary>
        public int? LogicalChannelNumber
        {
            get { return this.Service.LogicalChannelNumber; }
        }

        /// <summary>
        /// Gets and sets the service display name.
        /// </summary>
        public string DisplayName
        {
            get { return this.Service.DisplayName; }
            // Writes through to the wrapped Service, so renaming an entry in the list changes the
            // Service object itself.
            set { this.Service.DisplayName = value; }
        }

        /// <summary>
        /// Gets the ServiceProvider name.
        /// </summary>
        public string ProviderName
        {
            // Takes the first non-empty provider name in the fixed order DVB-S, DVB-T, DVB-C,
            // ATSC, so a service with several tunings shows only the first. Returns an empty
            // string when none has a name.
            get
            {
                if (!String.IsNullOrEmpty(this.DvbSProviderName))
                {
                    return this.DvbSProviderName;
                }
                else if (!String.IsNullOrEmpty(this.DvbTProviderName))
                {
                    return this.DvbTProviderName;
                }
                else if (!String.IsNullOrEmpty(this.DvbCProviderName))
                {
                    return this.DvbCProviderName;
                }
                else if (!String.IsNullOrEmpty(this.AtscProviderName))
                {
                    return this.AtscProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the flags from the tuning details.
        /// </summary>
        public TuningFlags TuningFlags
        {
            get { return this.Service.TuningFlags; }
        }

        /// <summary>
        /// Gets if tuning details are available, ie. it's a fully scanned service.
        /// </summary>
        public bool HasTuningDetails
        {
            // True when at least one of the four tuning details is present.
            get { return ((this.Service.AtscTuning != null) || (this.Service.DvbCTuning != null) || (this.Service.DvbSTuning != null) || (this.Service.DvbTTuning != null)); }
        }

        /// <summary>
        /// Gets the ATSC service name.
        /// </summary>
        public string AtscServiceName
        {
            get
            {
                // Each name getter below returns an empty string when its tuning detail is absent;
                // otherwise it returns whatever that tuning holds.
                if (this.Service.AtscTuning != null)
                {
                    return this.Service.AtscTuning.Name;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the ATSC provider name.
        /// </summary>
        public string AtscProviderName
        {
            get
            {
                if (this.Service.AtscTuning != null)
                {
                    return this.Service.AtscTuning.ProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-C name.
        /// </summary>
        public string DvbCServiceName
        {
            get
            {
                if (this.Service.DvbCTuning != null)
                {
                    return this.Service.DvbCTuning.Name;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-C provider name.
        /// </summary>
        public string DvbCProviderName
        {
            get
            {
                if (this.Service.DvbCTuning != null)
                {
                    return this.Service.DvbCTuning.ProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-S name.
        /// </summary>
        public string DvbSServiceName
        {
            get
            {
                if (this.Service.DvbSTuning != null)
                {
                    return this.Service.DvbSTuning.Name;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-S provider name.
        /// </summary>
        public string DvbSProviderName
        {
            get
            {
                if (this.Service.DvbSTuning != null)
                {
                    return this.Service.DvbSTuning.ProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-T name.
        /// </summary>
        public string DvbTServiceName
        {
            get
            {
                if (this.Service.DvbTTuning != null)
                {
                    return this.Service.DvbTTuning.Name;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the DVB-T provider name.
        /// </summary>
        public string DvbTProviderName
        {
            get
            {
                if (this.Service.DvbTTuning != null)
                {
                    return this.Service.DvbTTuning.ProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the channel ID this service is linked to.
        /// </summary>
        public Guid? LinkedChannelId
        {
            get
            {
                if (this.Service.ServiceChannelLink != null)
                {
                    return this.Service.ServiceChannelLink.LinkedChannelId;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the channel this service is linked to.
        /// </summary>
        public string LinkedChannelName
        {
            get
            {
                // Unlike the tuning names, this yields null rather than an empty string when the
                // service has no channel link.
                if (this.Service.ServiceChannelLink != null)
                {
                    return this.Service.ServiceChannelLink.LinkedChannelName;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether the associated linked guide channel was updated (in the core).
        /// </summary>
        public bool LinkedChannelIsUpdated { get; set; }

        /// <summary>
        /// Gets or sets whether the associated linked guide channel was deleted (in the core).
        /// </summary>
        public bool LinkedChannelIsDeleted { get; set; }

        /// <summary>
        /// Gets or sets whether the linked guide channel must be created (in the core).
        /// </summary>
        public bool LinkedChannelMustBeCreated { get; set; }

        /// <summary>
        /// Gets or sets the channel group name that this service is or will be linked to in the core.
        /// </summary>
        public string CoreChannelGroupName { get; set; }

        /// <summary>
        /// Wraps each Service in input order. An empty input gives an empty list, and a null input
        /// throws.
        /// </summary>
        public static IList<UiService> ToUiServiceList(IList<Service> services)
        {
            List<UiService> list = new List<UiService>();
            foreach (Service item in services)
            {
                list.Add(new UiService(item));
            }
            return list;
        }

    }
}
