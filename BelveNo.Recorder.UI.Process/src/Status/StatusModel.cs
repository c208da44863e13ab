/*
 * Holds what StatusController shows: active streams, cards, the service filter, the provider list
 * and the services of the chosen card and provider.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process.Status
{
    [Serializable]
    public class StatusModel
    {
        /// <summary>
        /// The three lists start empty so the controller can Clear them before loading;
        /// ServiceFilter and Cards are set by the controller.
        /// </summary>
        public StatusModel()
        {
            this.ActiveCardStreams = new List<CardStream>();
            this.ServiceProviders = new List<string>();
            this.Services = new SortableBindingList<ServiceSummary>();
        }

        public List<CardStream> ActiveCardStreams { get; set; }

        public List<Card> Cards { get; set; }

        public Card SelectedCard { get; set; }

        public ServiceFilter ServiceFilter { get; set; }

        public List<string> ServiceProviders { get; set; }

        public string SelectedProvider { get; set; }

        public SortableBindingList<ServiceSummary> Services { get; set; }
    }
}
