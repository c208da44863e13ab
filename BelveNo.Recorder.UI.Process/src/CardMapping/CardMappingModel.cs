using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.UI.Process.CardMapping
{
    [Serializable]
    public class CardMappingModel
    {
        public static readonly int MaxResults = 500;

        public int NumberOfMappedChannelsInCurrentFilter { get; set; }
        public List<ServiceSummary> MappedChannels { get; set; }
        public List<string> MappedChannelProviders { get; set; }
        public int NumberOfUnmappedChannelsInCurrentFilter { get; set; }
        public List<ServiceSummary> UnmappedChannels { get; set; }
        public List<string> UnMappedChannelProviders { get; set; }
        
        public List<Card> Cards { get; set; }
        public Card CurrentCard { get; set; }

        /// <summary>
        /// List of channels the user has manually added since the initial 
        /// access to the digital cards screen (in UISERVICESUMMARY format).
        /// </summary>
        public Dictionary<Guid, UiServiceSummary> UserChannelsToMap { get; set; }

        /// <summary>
        /// List of channels the user has manually removed since the initial 
        /// access to the digital cards screen (in UISERVICESUMMARY format).
        /// </summary>
        public Dictionary<Guid, UiServiceSummary> UserChannelsToUnmap { get; set; }

        /// <summary>
        /// Determines whether there are any outstanding changes for the list of cards.
        /// </summary>
        /// <returns></returns>
        public bool HasChanges()
        {
            var returnValue = false;

            // A null dictionary counts as no changes, so this can be called before Initialize has
            // run.
            if ((UserChannelsToMap != null && UserChannelsToMap.Count > 0) || 
                (UserChannelsToUnmap != null && UserChannelsToUnmap.Count > 0))
            {
                returnValue = true;
            }

            return returnValue;
        }

    }
}
