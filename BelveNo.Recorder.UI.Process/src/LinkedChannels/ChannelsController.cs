/*
 * Runs the linked-channels screen's calls to the admin service, which each method receives as an
 * argument, and either stores the results in the shared ChannelsModel or hands them back to the
 * caller. Lists are loaded only on demand: providers when the requested type differs or a reload
 * is forced, services when the model's ReloadServices flag is set. Both lookups use the filter
 * from GetServiceFilter, so they cover every card type and only visible services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.LinkedChannels
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class ChannelsController
    {
        #region Private Members

        /// <summary>
        /// Model shared with the views; the Load and Ensure methods write their results into it.
        /// </summary>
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

        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
        }

        public void LoadLinkedChannelInfos(IRecorderAdminService recorderTunerAdminServiceAgent, Guid coreChannelGroupId)
        {
            // Replaces the whole list on each call, so link infos loaded earlier for another group
            // are dropped.
            _model.ChannelLinkInfos = new List<ChannelLinkInfo>(recorderTunerAdminServiceAgent.GetChannelLinkInfos(coreChannelGroupId, true));
        }

        public IList<ServiceChannelLink> SaveChannelLinks(IRecorderAdminService recorderTunerAdminServiceAgent, List<ServiceChannelLink> channelLinksToSave,
                                                          List<ServiceChannelLink> channelLinksToDelete)
        {
            return recorderTunerAdminServiceAgent.SaveServiceChannelLinks(channelLinksToSave, channelLinksToDelete);
        }

        public void SaveChannelsGrabEpg(IRecorderAdminService recorderTunerAdminServiceAgent, IList<Guid> servicesToGrabEpg, IList<Guid> servicesNotToGrabEpg,
            IList<Guid> servicesToIncludeEpg, IList<Guid> servicesNotToIncludeEpg)
        {
            // All four lists go to the service in one call.
            recorderTunerAdminServiceAgent.SaveServicesGrabEpg(servicesToGrabEpg, servicesNotToGrabEpg, 
                servicesToIncludeEpg, servicesNotToIncludeEpg);
        }

        public void LoadAllServiceProviders(IRecorderAdminService recorderTunerAdminServiceAgent, ServiceType serviceType, bool forceReload)
        {
            // The cached providers are reused unless none are loaded yet, the requested type
            // differs from the model's SelectedServiceType, or forceReload is set; this method
            // never writes SelectedServiceType itself, so the comparison is against whatever the
            // caller last stored there.
            if (_model.ServiceProviders == null ||
                _model.SelectedServiceType != serviceType ||
                forceReload)
            {
                ServiceFilter serviceFilter = GetServiceFilter(serviceType);
                _model.ServiceProviders = new List<string>(recorderTunerAdminServiceAgent.GetServiceProviders(serviceFilter));
            }
        }

        public void EnsureServices(IRecorderAdminService recorderTunerAdminServiceAgent, string providerName, ServiceType serviceType)
        {
            // Assigning Services below clears ReloadServices, so a second call with no new
            // selection does not query again.
            if (_model.ReloadServices)
            {
                // The query takes the type and provider from the model's selected values.
                ServiceFilter serviceFilter = GetServiceFilter(_model.SelectedServiceType);
                _model.Services = new List<Service>(recorderTunerAdminServiceAgent.GetServicesByFilterProviderAndScanDate(
                        serviceFilter, _model.SelectedServiceProvider, null, null, false));
            }
        }

        public Service GetServiceById(IRecorderAdminService recorderTunerAdminServiceAgent, Guid serviceId)
        {
            return recorderTunerAdminServiceAgent.GetServiceById(serviceId);
        }

        private ServiceFilter GetServiceFilter(ServiceType serviceType)
        {
            // CardType values are combined as flags, so the filter spans all four tuner kinds;
            // every encryption state passes, but only visible services.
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

        public List<ChannelGroup> GetAllCoreChannelGroups(IRecorderAdminService recorderTunerAdminServiceAgent, ChannelType channelType, bool visibleOnly)
        {
            return new List<ChannelGroup>(recorderTunerAdminServiceAgent.GetAllCoreChannelGroups(channelType, visibleOnly));
        }
        #endregion

    }
}
