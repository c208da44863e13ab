using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.Services
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class ServicesController
    {
        #region Private Members

        ServicesModel _model;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="model">Instance of a model to populate/read.</param>
        public ServicesController(ServicesModel model)
        {
            _model = model;
        }

        #endregion

        #region Services Routines

        /// <summary>
        /// Initializes all variables needed by the views.
        /// </summary>
        public void Initialize()
        {
            _model.CreateChannelOptions = new CreateChannelOptions();
            // The cards are copied into a new list owned by the model.
            _model.Cards = new List<Card>(RecorderAdminService.GetCards().Result);
        }

        /// <summary>
        /// Loads the service providers.
        /// </summary>
        /// <param name="cardType">Type of the card.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="encryptionFilter">The encryption filter.</param>
        /// <param name="visibilityFilter">The visibility filter.</param>
        public void LoadServiceProviders(CardType cardType, ServiceType serviceType, EncryptionFilter encryptionFilter, VisibilityFilter visibilityFilter)
        {
            // Result blocks the caller until the service replies and rethrows any failure as an
            // AggregateException; the other calls in this class behave the same way.
            _model.ServiceProviders = RecorderAdminService.GetServiceProviders(serviceType, cardType, encryptionFilter, visibilityFilter).Result;
        }

        /// <summary>
        /// Loads the scan dates.
        /// </summary>
        /// <param name="cardType">Type of the card.</param>
        public void LoadScanDates(CardType cardType)
        {
            _model.ScanDates = RecorderAdminService.GetServiceScanDatesByCardType(cardType).Result;
        }

        /// <summary>
        /// Loads the services.
        /// </summary>
        /// <param name="serviceFilter">The service filter.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="scanDate">The scan date.</param>
        /// <param name="includeTunings">if set to <c>true</c> include tunings.</param>
        public void LoadServices(
            ServiceFilter serviceFilter,
            string providerName,
            string serviceName,
            DateTime? scanDate,
            bool includeTunings)
        {
            // serviceFilter must not be null. Its CardType is passed on unchanged, null included.
            _model.Services = RecorderAdminService.GetServicesByFilterProviderAndScanDate(
                serviceFilter.ServiceType,
                serviceFilter.CardType,
                serviceFilter.EncryptionFilter,
                serviceFilter.VisibilityFilter,
                providerName,
                serviceName,
                scanDate,
                includeTunings).Result;
        }

        public Service GetServiceById(Guid serviceId)
        {
            return RecorderAdminService.GetServiceById(serviceId).Result;
        }

        public void UnlinkCoreChannels(List<Guid> linkedCoreChannelIds)
        {
            // Wait blocks until the unlink finishes; nothing is returned on success.
            RecorderAdminService.UnlinkCoreChannels(linkedCoreChannelIds).Wait();
        }

        public void UpdateModifiedServices(List<Service> services)
        {
            RecorderAdminService.UpdateServices(services).Wait();
        }

        public IList<ServiceChannelLink> SaveChannelLinks(List<ServiceChannelLink> channelLinksToSave,
                                                          List<ServiceChannelLink> channelLinksToDelete)
        {
            // Saves and deletions go to the service in a single call, which returns the resulting
            // links.
            return RecorderAdminService.SaveServiceChannelLinks(channelLinksToSave, channelLinksToDelete).Result;
        }

        public void MergeServices(IList<Guid> serviceIds)
        {
            // All ids are merged in one service call.
            RecorderAdminService.MergeServices(serviceIds).Wait();
        }

        public void UndoMergeService(Guid serviceId)
        {
            RecorderAdminService.UndoMergeService(serviceId).Wait();
        }

        #endregion

        #region Core Channel Links

        public IList<ChannelGroup> GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return RecorderAdminService.GetAllCoreChannelGroups(channelType, visibleOnly).Result;
        }

        public IList<Channel> GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
        {
            return RecorderAdminService.GetCoreChannelsInGroup(channelGroupId, visibleOnly).Result;
        }

        public Guid EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
        {
            // Returns the core channel id reported by the service for this name and group.
            return RecorderAdminService.EnsureCoreChannel(channelType, displayName, channelGroupName).Result;
        }

        #endregion
    }
}
