/*
 * Feeds a status screen with the active streams of every card and, for a chosen card, the service
 * providers and mapped services that match a filter. Initialize must run first, because it creates
 * the ServiceFilter and loads Cards, which the filter changes and RefreshActiveStreams use. A
 * change of card, service type or encryption filter reloads providers and then services. That
 * order matters, because ReloadProviders can change SelectedProvider, which ReloadServices reads.
 * A provider change reloads only the services.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Status
{
    public class StatusController
    {
        private StatusModel _model;

        public StatusController(StatusModel model)
        {
            _model = model;
        }

        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
          _model.ServiceFilter = new ServiceFilter();
          _model.Cards = new List<Card>(recorderTunerAdminServiceAgent.GetCards());
          RefreshActiveStreams(recorderTunerAdminServiceAgent);
        }

        public void ChangeSelectedCard(IRecorderAdminService recorderTunerAdminServiceAgent, Card card)
        {
            _model.SelectedCard = card;
            ReloadProviders(recorderTunerAdminServiceAgent);
            ReloadServices(recorderTunerAdminServiceAgent);
        }

        public void ChangeSelectedProvider(IRecorderAdminService recorderTunerAdminServiceAgent, string selectedProvider)
        {
            _model.SelectedProvider = selectedProvider;
            ReloadServices(recorderTunerAdminServiceAgent);
        }

        public void ChangeSelectedServiceType(IRecorderAdminService recorderTunerAdminServiceAgent, ServiceType serviceType)
        {
          _model.ServiceFilter.ServiceType = serviceType;
          ReloadProviders(recorderTunerAdminServiceAgent);
          ReloadServices(recorderTunerAdminServiceAgent);
        }

        public void ChangeEncryptionFilter(IRecorderAdminService recorderTunerAdminServiceAgent, EncryptionFilter encryptionFilter)
        {
          _model.ServiceFilter.EncryptionFilter = encryptionFilter;
          ReloadProviders(recorderTunerAdminServiceAgent);
          ReloadServices(recorderTunerAdminServiceAgent);
        }

        public void RefreshActiveStreams(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
          // The list is cleared and refilled in place with each card's streams in card order, so
          // the list object bound to it stays the same.
          _model.ActiveCardStreams.Clear();
          foreach (Card card in _model.Cards)
          {
            _model.ActiveCardStreams.AddRange(recorderTunerAdminServiceAgent.GetActiveStreams(card.CardId));
          }
        }

        public void StopStream(IRecorderAdminService recorderTunerAdminServiceAgent, CardStream cardStream)
        {
          // Asks the service to stop the stream. The active stream list stays as it is until
          // RefreshActiveStreams runs again.
          recorderTunerAdminServiceAgent.StopStream(cardStream.CardId, cardStream.CardStreamId);
        }

        #region Private methods
        
        private void ReloadProviders(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
          // Clears the current list; a new list from the service replaces it only when a card is
          // selected.
          _model.ServiceProviders.Clear();
          bool atEnd = true;
          if (_model.SelectedCard != null)
          {
            // The filter carries the selected card's type, so providers come only for that kind of
            // card.
            _model.ServiceFilter.CardType = _model.SelectedCard.CardType;
            _model.ServiceProviders = new List<string>(recorderTunerAdminServiceAgent.GetServiceProviders(_model.ServiceFilter));
            if (_model.ServiceProviders.Count > 0)
            {
              // The previous provider is kept if it is still offered; otherwise the first provider
              // is chosen, for example after switching to a card whose providers do not include
              // it.
              if (!_model.ServiceProviders.Contains(_model.SelectedProvider))
              {
                _model.SelectedProvider = _model.ServiceProviders[0];
              }
              atEnd = false;
            }
          }
          // With no card or no providers, SelectedProvider becomes null, and ReloadServices then
          // leaves Services empty.
          if (atEnd)
          {
            _model.SelectedProvider = null;
          }
        }

        private void ReloadServices(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
          _model.Services.Clear();
          if (_model.SelectedProvider != null && _model.SelectedCard != null)
          {
            var mappingFilter = new CardMappingFilter();
            mappingFilter.ProviderName = _model.SelectedProvider;
            mappingFilter.CardId = _model.SelectedCard.CardId;
            mappingFilter.ServiceType = _model.ServiceFilter.ServiceType;
            mappingFilter.EncryptionFilter = _model.ServiceFilter.EncryptionFilter;
            // Asks only for services mapped to the selected card, using the screen's provider,
            // service type and encryption filter.
            mappingFilter.Mapped = true;
            int totalCount;
            // The total count returned through the out parameter is not used here.
            var services = recorderTunerAdminServiceAgent.GetServicesByCardMappingFilter(mappingFilter, out totalCount);
            _model.Services = new SortableBindingList<ServiceSummary>(services);
          }
        }

        #endregion
    }
}
