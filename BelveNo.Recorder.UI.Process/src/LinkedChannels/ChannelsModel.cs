/*
 * Keeps the linked-channels screen's selections and lists, and tracks through ReloadServices
 * whether the service list is stale: changing the selected type or provider raises the flag, and
 * assigning Services lowers it.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.UI.Process.LinkedChannels
{
    [Serializable]
    public class ChannelsModel
    {
        private string _selectedServiceProvider;
        private ServiceType _selectedServiceType;
        private List<Service> _services;

        public ChannelsModel()
        {
            // Starts stale so the first ChannelsController.EnsureServices call loads services.
            ReloadServices = true;
        }

        /// <summary>
        /// Internal setter: only code in this assembly, such as ChannelsController, replaces the
        /// list.
        /// </summary>
        public List<ChannelLinkInfo> ChannelLinkInfos { get; internal set; }

        public List<string> ServiceProviders { get; set; }

        public string SelectedCoreChannelName { get; set; }

        public ServiceType SelectedServiceType
        {
            get { return _selectedServiceType; }
            set
            {
                // Assigning the value already held leaves the flag alone, so an unchanged
                // selection triggers no reload.
                if (_selectedServiceType != value)
                {
                    _selectedServiceType = value;
                    ReloadServices = true;
                }
            }
        }

        public string SelectedServiceProvider
        {
            get { return _selectedServiceProvider; }
            set
            {
                if (_selectedServiceProvider != value)
                {
                    _selectedServiceProvider = value;
                    ReloadServices = true;
                }
            }
        }

        public List<Service> Services
        {
            get { return _services; }
            set
            {
                _services = value;
                // Assigning any list, even null, counts as loaded.
                ReloadServices = false;
            }
        }

        public bool ReloadServices { get; set; }

        public Service ServiceToLink { get; set; }
    }
}
