/*
 * Wraps a CardStream for a stream list, turning its card, stream kind, tuning and service into
 * display strings. Nothing is cached; each getter reads the wrapped stream when it is called.
 * IsSelected is the one value held here, so the list can mark rows. ToUiCardStreams wraps each
 * stream in list order.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.UI.Process
{
    // Late bound version of CardStream
    public class UiCardStream
    {
        public UiCardStream(CardStream cardStream)
        {
            CardStream = cardStream;
        }

        public CardStream CardStream { get; private set; }

        public Guid CardId
        {
          get { return CardStream.CardId; }
        }

        public String CardName
        {
          get { return CardStream.CardName; }
        }

        public String CardFullName
        {
          get
          {
            String result = String.Empty;
            // The number is shown only when above 0. Number 3 with name "Tuner" gives "#3
            // (Tuner)", and number 0 gives "(Tuner)".
            if (CardStream.CardNumber > 0)
            {
              result = "#" + CardStream.CardNumber + " ";
            }
            result = result + "(" + CardStream.CardName + ")";
            return result;
          }
        }

        public String Type
        {
            get
            {
                // The types are tested in this order; a stream of none of these types shows "?".
                if (CardStream is CardLiveStream)
                {
                    return "Live";
                }
                else if (CardStream is CardRecordingStream)
                {
                    return "Recording";
                }
                else if (CardStream is CardEpgStream)
                {
                    return "EPG";
                }
                else if (CardStream is CardDumpStream)
                {
                    return "Dumping";
                }
                else
                {
                    return "?";
                }
            }
        }

        public String CardType
        {
            get
            {
                String result = "?";
                // Only four card types are mapped; any other value keeps "?".
                switch (CardStream.CardType)
                {
                    case Constants.CardType.DvbC:
                        result = "DVB-C";
                        break;
                    case Constants.CardType.DvbS:
                        result = "DVB-S";
                        break;
                    case Constants.CardType.DvbT:
                        result = "DVB-T";
                        break;
                    case Constants.CardType.Atsc:
                        result = "ATSC";
                        break;
                }
                return result;
            }
        }

        public String FullServiceName
        {
          get
          {
            String result = CardStream.ServiceDisplayName;
            // The provider is added in parentheses only when set. For example, "News" with
            // provider "Prov" gives "News (Prov)".
            if (String.IsNullOrEmpty(CardStream.Tuning.ProviderName) == false)
            {
              result = result + " (" + CardStream.Tuning.ProviderName + ")";
            }
            return result;
          }
        }

        public String TuningInfo
        {
            get
            {
                // The SID is written as lowercase hex padded to four digits after the tuning's own
                // text, so SID 26 gives "SID:0x001a". " FTA" follows when the tuning is free to
                // air.
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} SID:0x{1:x4}{2}",
                     CardStream.Tuning.ToString(),
                    CardStream.Tuning.SID, CardStream.Tuning.IsFreeToAir ? " FTA" : ""
                    );
            }
        }

        public bool IsSelected { get; set; }

        #region Static methods

        public static IList<UiCardStream> ToUiCardStreams(IList<CardStream> cardStreams)
        {
            List<UiCardStream> result = new List<UiCardStream>();
            foreach (CardStream cardStream in cardStreams)
            {
                result.Add(new UiCardStream(cardStream));
            }
            return result;
        }

        #endregion
    }
}
