using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.CardMapping
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class CardMappingController
    {
        #region Private Members

        /// <summary>
        /// The controller writes every result into this shared model instead of returning it, so
        /// the views read from the same instance they passed in.
        /// </summary>
        CardMappingModel _model;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="model">Instance of a model to populate/read.</param>
        public CardMappingController(CardMappingModel model)
        {
            _model = model;
        }

        #endregion

        #region CardMapping Routines

        /// <summary>
        /// Initializes all variables needed by the views.
        /// </summary>
        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
            // load initial model values
            _model.Cards = new List<Card>(recorderTunerAdminServiceAgent.GetConfiguredCards(true));

            // Pending edits are keyed by service id, so marking one service twice keeps a single
            // entry; calling Initialize again discards any unsaved edits.
            _model.UserChannelsToMap = new Dictionary<Guid, UiServiceSummary>();
            _model.UserChannelsToUnmap = new Dictionary<Guid, UiServiceSummary>();
        }

        /// <summary>
        /// Obtains the available servicesSummary list based on the provided filter
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="providerName">Provider name to look up.</param>
        /// <param name="maxResultsCount">The maximum number of results.</param>
        public void GetUnmappedChannelsByCardMappingFilter(IRecorderAdminService recorderTunerAdminServiceAgent, Guid cardId, bool mapped, ServiceType? serviceType,
                                                            string providerName,
                                                            string serviceName, int? maxResultsCount)
        {
            // The total count is stored apart from the returned list, so the two can differ.
            int totalResultsCount;
            _model.UnmappedChannels = new List<ServiceSummary>(recorderTunerAdminServiceAgent.GetServicesByCardMappingFilter(
                CreateFilter(cardId, mapped, serviceType, providerName, serviceName, maxResultsCount), out totalResultsCount));
            _model.NumberOfUnmappedChannelsInCurrentFilter = totalResultsCount;
        }

        
        /// <summary>
        /// Obtains the available servicesSummary list based on the provided filter
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="providerName">Provider name to look up.</param>
        /// <param name="maxResultsCount">The maximum number of results.</param>
        public void GetMappedChannelsByCardMappingFilter(IRecorderAdminService recorderTunerAdminServiceAgent, Guid cardId, bool mapped, ServiceType? serviceType,
                                                            string providerName,
                                                            string serviceName, int? maxResultsCount) 
        {
            int totalResultsCount;
            _model.MappedChannels = new List<ServiceSummary>(recorderTunerAdminServiceAgent.GetServicesByCardMappingFilter(
                CreateFilter(cardId, mapped, serviceType, providerName, serviceName, maxResultsCount), out totalResultsCount));
            _model.NumberOfMappedChannelsInCurrentFilter = totalResultsCount;
        }

        private static CardMappingFilter CreateFilter(Guid cardId, bool mapped, ServiceType? serviceType,
                                                      string providerName, string serviceName, int? maxResultsCount)
        {
            return new CardMappingFilter() { CardId = cardId, Mapped = mapped, ServiceType = serviceType,
                ProviderName = providerName, ServiceDisplayName = serviceName, MaxResults = maxResultsCount };
        }

        /// <summary>
        /// Obtains the available providers list based on the cardId filter.
        /// </summary>
        /// <param name="cardId">The card id.</param>
        /// <param name="mapped">Determines whether to obtain that channel providers mapped or unmappeed.</param>
        public void GetChannelProvidersForMapping(IRecorderAdminService recorderTunerAdminServiceAgent, Guid cardId, bool mapped)
        {
            // Each direction fills its own provider list, so loading one leaves the other list as
            // it was.
            if (mapped)
            {
                _model.MappedChannelProviders = new List<string>(recorderTunerAdminServiceAgent.GetServiceProvidersForMapping(cardId, mapped));
            }
            else
            {
                _model.UnMappedChannelProviders = new List<string>(recorderTunerAdminServiceAgent.GetServiceProvidersForMapping(cardId, mapped));
            }
        }

        /// <summary>
        /// Obtains the specific tuning for the channel id based on the card type
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="cardType">The card type.</param>
        /// <returns></returns>
        public ITuning GetTuningForChannel(IRecorderAdminService recorderTunerAdminServiceAgent, Guid serviceId, CardType cardType)
        {
            // Stays null when no service has this id or when the card type matches no case below.
            ITuning tuning = null;
            var service = recorderTunerAdminServiceAgent.GetServiceById(serviceId);

            if (service != null)
            {
                // Only single card-type values match; None or a combination of flags falls to the
                // default case and yields null.
                switch (cardType)
                {
                    case CardType.DvbT:
                        tuning = service.DvbTTuning;
                        break;
                    case CardType.DvbS:
                        tuning = service.DvbSTuning;
                        break;
                    case CardType.DvbC:
                        tuning = service.DvbCTuning;
                        break;
                    case CardType.Atsc:
                        tuning = service.AtscTuning;
                        break;
                    default:
                        break;
                }
            }
            return tuning;
        }

        /// <summary>
        /// Saves the card mappings the user has changed for the current card.
        /// </summary>
        public void SaveCardMappings(IRecorderAdminService recorderTunerAdminServiceAgent, Guid? filterCardId, bool filterMapped, ServiceType? filterServiceType,
                                                            string filterProviderName, string filterServiceName)
        {
            // Only the ids of the pending edits are sent, together with the current filter values
            // (no filter without a filter card). A failed call throws, which skips the clearing
            // below, so the edits stay pending and can be saved again.
            recorderTunerAdminServiceAgent.SaveCardMappings(_model.CurrentCard.CardId, filterCardId.HasValue ?
                CreateFilter(filterCardId.Value, filterMapped, filterServiceType, filterProviderName, filterServiceName, null) : null,
                _model.UserChannelsToMap.Keys.ToArray(), _model.UserChannelsToUnmap.Keys.ToArray());

            // Runs only after a successful save, leaving HasChanges false.
            _model.UserChannelsToMap.Clear();
            _model.UserChannelsToUnmap.Clear();
        }
        #endregion
    }
}
