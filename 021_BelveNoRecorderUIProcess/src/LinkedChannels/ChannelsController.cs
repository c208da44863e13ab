using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.LinkedChannels
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class ChannelsController
    {
        #region Private Members

        ChannelsModel _model;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="model">Instance of a model to populate/read.</param>
        public ChannelsController(ChannelsModel model)
        {
            _model = model;
        }

        #endregion

        #region Channels Routines

        /// <summary>
        /// This screen needs no initial data; channel links are loaded per group.
        /// </summary>
        public void Initialize()
        {
        }

        public void LoadLinkedChannelInfos(Guid coreChannelGroupId)
        {
            _model.ChannelLinkInfos = new List<ChannelLinkInfo>(RecorderAdminService.GetChannelLinkInfos(coreChannelGroupId, true).Result);
        }

        public IList<ServiceChannelLink> SaveChannelLinks(List<ServiceChannelLink> channelLinksToSave,
                                                          List<ServiceChannelLink> channelLinksToDelete)
        {
            return RecorderAdminService.SaveServiceChannelLinks(channelLinksToSave, channelLinksToDelete).Result;
        }

        public void SaveChannelsGrabEpg(IList<Guid> servicesToGrabEpg, IList<Guid> servicesNotToGrabEpg,
            IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
        {
            // All four lists go to the service in one call, which blocks until it finishes.
            RecorderAdminService.SaveServicesGrabEpg(servicesToGrabEpg, servicesNotToGrabEpg, 
                servicesToIncludeEpg, servicesNotToIncludeEpg).Wait();
        }

        public void LoadAllServiceProviders(ServiceType serviceType, bool forceReload)
        {
            // Providers are fetched again only if none are cached, the type differs from
            // SelectedServiceType, or a reload is forced. This method does not change
            // SelectedServiceType.
            if (_model.ServiceProviders == null ||
                _model.SelectedServiceType != serviceType ||
                forceReload)
            {
                ServiceFilter serviceFilter = GetServiceFilter(serviceType);
                // Value cannot throw here, because GetServiceFilter always sets CardType.
                _model.ServiceProviders = RecorderAdminService.GetServiceProviders(serviceFilter.ServiceType, serviceFilter.CardType.Value,
                                                        serviceFilter.EncryptionFilter, serviceFilter.VisibilityFilter).Result;
            }
        }

        public void EnsureServices(string providerName, ServiceType serviceType)
        {
            // Services are fetched only while ReloadServices is set. Assigning Services clears the
            // flag, so later calls reuse the list until the selected type or provider changes. The
            // query uses the model's selected type and provider.
            if (_model.ReloadServices)
            {
                ServiceFilter serviceFilter = GetServiceFilter(_model.SelectedServiceType);
                _model.Services = new List<Service>(RecorderAdminService.GetServicesByFilterProviderAndScanDate(
                        serviceFilter.ServiceType, serviceFilter.CardType, serviceFilter.EncryptionFilter, serviceFilter.VisibilityFilter,
                        _model.SelectedServiceProvider, null, null, false).Result);
            }
        }

        public Service GetServiceById(Guid serviceId)
        {
            return RecorderAdminService.GetServiceById(serviceId).Result;
        }

        private ServiceFilter GetServiceFilter(ServiceType serviceType)
        {
            // Covers all four card types and every encryption state, but only visible services.
            return new ServiceFilter()
            {
                CardType = CardType.DvbS | CardType.DvbT | CardType.DvbC | CardType.Atsc,
                ServiceType = serviceType,
                EncryptionFilter = EncryptionFilter.All,
                VisibilityFilter = VisibilityFilter.Visible
            };
        }
        #endregion

        #region Core Channel Groups

        public List<ChannelGroup> GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return RecorderAdminService.GetAllCoreChannelGroups(channelType, visibleOnly).Result;
        }
        #endregion

    }
}
