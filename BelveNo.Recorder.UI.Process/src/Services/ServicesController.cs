/*
 * Carries out the services screen's requests against the admin service passed to each method.
 * Initialize creates the channel options and loads the cards, and must run before anything reads
 * ServicesModel.Cards, such as HasCardType or AllCardTypes. The Load methods each replace one
 * model list per call, while the lookup, save, merge and core-channel methods pass their arguments
 * straight through and return the service's answer, if any, without touching the model.
 */
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Services
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class ServicesController
    {
        #region Private Members

        /// <summary>
        /// Model shared with the views; only Initialize and the Load methods write to it.
        /// </summary>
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
        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
            // A new options object starts with ServiceType None and default choices, discarding
            // any earlier ones.
            _model.CreateChannelOptions = new CreateChannelOptions();
            _model.Cards = new List<Card>(recorderTunerAdminServiceAgent.GetCards());
        }

        /// <summary>
        /// Loads the service providers.
        /// </summary>
        /// <param name="cardType">Type of the card.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="encryptionFilter">The encryption filter.</param>
        /// <param name="visibilityFilter">The visibility filter.</param>
        public void LoadServiceProviders(IRecorderAdminService recorderTunerAdminServiceAgent, CardType cardType, ServiceType serviceType, EncryptionFilter encryptionFilter, VisibilityFilter visibilityFilter)
        {
            // The filter is built from the four arguments as given, so the provider list reflects
            // exactly that combination.
            _model.ServiceProviders = new List<string>(recorderTunerAdminServiceAgent.GetServiceProviders(new ServiceFilter()
            {
                CardType = cardType,
                ServiceType = serviceType,
                EncryptionFilter = encryptionFilter,
                VisibilityFilter = visibilityFilter
            }));
        }

        /// <summary>
        /// Loads the scan dates.
        /// </summary>
        /// <param name="cardType">Type of the card.</param>
        public void LoadScanDates(IRecorderAdminService recorderTunerAdminServiceAgent, CardType cardType)
        {
            // The returned list is stored as it is, not wrapped in a new List like the other
            // results.
            _model.ScanDates = recorderTunerAdminServiceAgent.GetServiceScanDatesByCardType(cardType);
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
            IRecorderAdminService recorderTunerAdminServiceAgent,
            ServiceFilter serviceFilter,
            string providerName,
            string serviceName,
            DateTime? scanDate,
            bool includeTunings)
        {
            // All arguments pass through unchanged; the result replaces the previous Services
            // list.
            _model.Services = new List<Service>(recorderTunerAdminServiceAgent.GetServicesByFilterProviderAndScanDate(
                serviceFilter,
                providerName,
                serviceName,
                scanDate,
                includeTunings));
        }

        public Service GetServiceById(IRecorderAdminService recorderTunerAdminServiceAgent, Guid serviceId)
        {
            return recorderTunerAdminServiceAgent.GetServiceById(serviceId);
        }

        public void UnlinkCoreChannels(IRecorderAdminService recorderTunerAdminServiceAgent, List<Guid> linkedCoreChannelIds)
        {
            // All ids go to the service in one call; nothing in the model is updated here, so any
            // loaded Services are left as they were.
            recorderTunerAdminServiceAgent.UnlinkCoreChannels(linkedCoreChannelIds);
        }

        public void UpdateModifiedServices(IRecorderAdminService recorderTunerAdminServiceAgent, List<Service> services)
        {
            // Likewise, the model's Services list is not refreshed after the update.
            recorderTunerAdminServiceAgent.UpdateServices(services);
        }

        public IList<ServiceChannelLink> SaveChannelLinks(IRecorderAdminService recorderTunerAdminServiceAgent, List<ServiceChannelLink> channelLinksToSave,
                                                          List<ServiceChannelLink> channelLinksToDelete)
        {
            // Returns the service's list as received.
            return recorderTunerAdminServiceAgent.SaveServiceChannelLinks(channelLinksToSave, channelLinksToDelete);
        }

        public void MergeServices(IRecorderAdminService recorderTunerAdminServiceAgent, IList<Guid> serviceIds)
        {
            // This and UndoMergeService change data only on the service side; the model is not
            // touched, so Services still shows the state from its last load.
            recorderTunerAdminServiceAgent.MergeServices(serviceIds);
        }

        public void UndoMergeService(IRecorderAdminService recorderTunerAdminServiceAgent, Guid serviceId)
        {
            recorderTunerAdminServiceAgent.UndoMergeService(serviceId);
        }

        #endregion

        #region Core Channel Links

        public IList<ChannelGroup> GetAllCoreChannelGroups(IRecorderAdminService recorderTunerAdminServiceAgent, ServiceType channelType, bool visibleOnly)
        {
            // The cast keeps the enum's underlying number, so each ServiceType value becomes the
            // ChannelType with the same number; this relies on the two enums lining up.
            return recorderTunerAdminServiceAgent.GetAllCoreChannelGroups((ChannelType)channelType, visibleOnly);
        }

        public IList<Channel> GetCoreChannelsInGroup(IRecorderAdminService recorderTunerAdminServiceAgent, Guid channelGroupId, bool visibleOnly)
        {
            return recorderTunerAdminServiceAgent.GetCoreChannelsInGroup(channelGroupId, visibleOnly);
        }

        public Guid EnsureCoreChannel(IRecorderAdminService recorderTunerAdminServiceAgent, ServiceType channelType, string displayName, string channelGroupName)
        {
            // Same numeric cast as above; the returned Guid is whatever the service gives back for
            // the ensured core channel.
            return recorderTunerAdminServiceAgent.EnsureCoreChannel((ChannelType)channelType, displayName, channelGroupName);
        }

        #endregion
    }
}
