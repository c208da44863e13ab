using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy.Proxies;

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
        public void Initialize()
        {
            // load initial model values
            _model.Cards = new List<Card>(RecorderAdminService.GetConfiguredCards(true).Result);

            // Pending edits are keyed by service id, so marking one service twice keeps a single
            // entry; calling Initialize again discards any unsaved edits.
            _model.UserChannelsToMap = new Dictionary<Guid, UiServiceSummary>();
            _model.UserChannelsToUnmap = new Dictionary<Guid, UiServiceSummary>();
        }

        /// <summary>
        /// Obtains the available servicesSummary list based on the provided filter
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="encryptionFilter">The encryption filter.</param>
        /// <param name="providerName">Provider name to look up.</param>
        /// <param name="maxResultsCount">The maximum number of results.</param>
        public void GetUnmappedChannelsByCardMappingFilter(Guid cardId, bool mapped, ServiceType? serviceType,
                                                            EncryptionFilter encryptionFilter, string providerName,
                                                            string serviceName, int? maxResultsCount)
        {
            // Result blocks until the service call finishes, and a failure surfaces as an
            // AggregateException. The total count is stored apart from the returned list, so the
            // two can differ.
            var result = RecorderAdminService.GetServicesByCardMappingFilter(cardId, mapped, serviceType, encryptionFilter, providerName, serviceName, maxResultsCount).Result;
            _model.UnmappedChannels = result.Services;
            _model.NumberOfUnmappedChannelsInCurrentFilter = result.TotalResultsCount;
        }

        
        /// <summary>
        /// Obtains the available servicesSummary list based on the provided filter
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="encryptionFilter">The encryption filter.</param>
        /// <param name="providerName">Provider name to look up.</param>
        /// <param name="maxResultsCount">The maximum number of results.</param>
        public void GetMappedChannelsByCardMappingFilter(Guid cardId, bool mapped, ServiceType? serviceType,
                                                            EncryptionFilter encryptionFilter, string providerName,
                                                            string serviceName, int? maxResultsCount) 
        {
            var result = RecorderAdminService.GetServicesByCardMappingFilter(cardId, mapped, serviceType, encryptionFilter, providerName, serviceName, maxResultsCount).Result;
            _model.MappedChannels = result.Services;
            _model.NumberOfMappedChannelsInCurrentFilter = result.TotalResultsCount;
        }

        /// <summary>
        /// Obtains the available providers list based on the cardId filter.
        /// </summary>
        /// <param name="cardId">The card id.</param>
        /// <param name="mapped">Determines whether to obtain that channel providers mapped or unmappeed.</param>
        public void GetChannelProvidersForMapping( Guid cardId, bool mapped)
        {
            // Each direction fills its own provider list, so loading one leaves the other list as
            // it was.
            if (mapped)
            {
                _model.MappedChannelProviders = new List<string>(RecorderAdminService.GetServiceProvidersForMapping(cardId, mapped).Result);
            }
            else
            {
                _model.UnMappedChannelProviders = new List<string>(RecorderAdminService.GetServiceProvidersForMapping(cardId, mapped).Result);
            }
        }

        /// <summary>
        /// Obtains the specific tuning for the channel id based on the card type
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="cardType">The card type.</param>
        /// <returns></returns>
        public ITuning GetTuningForChannel(Guid serviceId, CardType cardType)
        {
            // Stays null when no service has this id or when the card type matches no case below.
            ITuning tuning = null;
            var service = RecorderAdminService.GetServiceById(serviceId).Result;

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
        public void SaveCardMappings(Guid? filterCardId, bool filterMapped, ServiceType? filterServiceType,
                                                            EncryptionFilter filterEncryptionFilter, string filterProviderName, string filterServiceName)
        {
            // Only the ids of the pending edits are sent, together with the current filter values.
            // Wait rethrows a failed call, which skips the clearing below, so the edits stay
            // pending and can be saved again.
            RecorderAdminService.SaveCardMappings(_model.CurrentCard.CardId, filterCardId, filterMapped, filterServiceType, filterEncryptionFilter, filterProviderName, filterServiceName, 
                                                    _model.UserChannelsToMap.Keys.ToArray(), _model.UserChannelsToUnmap.Keys.ToArray()).Wait();

            // Runs only after a successful save, leaving HasChanges false.
            _model.UserChannelsToMap.Clear();
            _model.UserChannelsToUnmap.Clear();
        }
        #endregion
    }
}
