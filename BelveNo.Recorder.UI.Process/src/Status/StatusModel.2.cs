/*
 * Serializable state for the status screen, filled in by the controller. The constructor creates
 * the stream, provider and service lists so they can be cleared and filled before any load. Cards,
 * SelectedCard, ServiceFilter and SelectedProvider start as null until the controller sets them.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Entities;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process.Status
{
  [Serializable()]
    public class StatusModel
    {
        public StatusModel()
        {
          ActiveCardStreams = new List<CardStream>();
          ServiceProviders = new List<string>();
          Services = new SortableBindingList<ServiceSummary>();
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
