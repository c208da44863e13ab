/*
 * Fills a StatusModel with the active streams of all cards and with the services of one card,
 * filtered by provider, service type and encryption. Each filter change reloads providers before
 * services, because the service query uses the provider that the provider reload settles on.
 * Initialize must run first, as it creates the filter and loads the cards that the stream refresh
 * walks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceProxy;
using BelveNo.Recorder.ServiceProxy.Proxies;

namespace BelveNo.Recorder.UI.Process.Status
{
    public class StatusController
    {
        private StatusModel _model;

        public StatusController(StatusModel model)
        {
            _model = model;
        }

        public void Initialize()
        {
            _model.ServiceFilter = new ServiceFilter();
            _model.Cards = new List<Card>(RecorderAdminService.GetCards().Result);
            this.RefreshActiveStreams();
        }

        public void ChangeSelectedCard(Card card)
        {
            _model.SelectedCard = card;
            this.ReloadProviders();
            this.ReloadServices();
        }

        /// <summary>
        /// Only services are reloaded, because the provider list does not depend on the chosen
        /// provider.
        /// </summary>
        public void ChangeSelectedProvider(string selectedProvider)
        {
            _model.SelectedProvider = selectedProvider;
            this.ReloadServices();
        }

        public void ChangeSelectedServiceType(ServiceType serviceType)
        {
            _model.ServiceFilter.ServiceType = serviceType;
            this.ReloadProviders();
            this.ReloadServices();
        }

        public void ChangeEncryptionFilter(EncryptionFilter encryptionFilter)
        {
            _model.ServiceFilter.EncryptionFilter = encryptionFilter;
            this.ReloadProviders();
            this.ReloadServices();
        }

        /// <summary>
        /// Streams of every loaded card are gathered into one list, card by card; Cards must
        /// already be set, which Initialize does.
        /// </summary>
        public void RefreshActiveStreams()
        {
            _model.ActiveCardStreams.Clear();
            foreach (Card card in _model.Cards)
            {
                _model.ActiveCardStreams.AddRange(RecorderAdminService.GetActiveStreams(card.CardId).Result);
            }
        }

        public void StopStream(CardStream cardStream)
        {
            // Blocks until the service has stopped the stream; the model's stream list is not
            // refreshed here.
            RecorderAdminService.StopStream(cardStream.CardId, cardStream.CardStreamId).Wait();
        }

        private void ReloadProviders()
        {
            _model.ServiceProviders.Clear();
            // Stays true, so SelectedProvider is cleared, when no card is selected or the card has
            // no providers.
            bool providerIsset = true;
            if (_model.SelectedCard != null)
            {
                _model.ServiceFilter.CardType = _model.SelectedCard.CardType;
                _model.ServiceProviders = RecorderAdminService.GetServiceProviders(_model.ServiceFilter.ServiceType, _model.SelectedCard.CardType, _model.ServiceFilter.EncryptionFilter, _model.ServiceFilter.VisibilityFilter).Result;
                if (_model.ServiceProviders.Count > 0)
                {
                    // A provider still in the new list stays chosen; otherwise the first one is
                    // taken. For example, with "A" selected and a list of "B" and "C", "B" becomes
                    // selected.
                    if (_model.ServiceProviders.Contains(_model.SelectedProvider) == false)
                    {
                        _model.SelectedProvider = _model.ServiceProviders[0];
                    }
                    providerIsset = false;
                }
            }
            if (providerIsset)
            {
                _model.SelectedProvider = null;
            }
        }

        private void ReloadServices()
        {
            _model.Services.Clear();
            // Without both a provider and a card, the list just stays empty.
            if ((_model.SelectedProvider != null) && (_model.SelectedCard != null))
            {
                GetServicesByCardMappingFilterResult result = RecorderAdminService.GetServicesByCardMappingFilter(_model.SelectedCard.CardId, true, _model.ServiceFilter.ServiceType, _model.ServiceFilter.EncryptionFilter, _model.SelectedProvider, null, null).Result;
                _model.Services = new SortableBindingList<ServiceSummary>(result.Services);
            }
        }
    }
}
