/*
 * Wraps a CardStream with display strings for lists of active streams: card label, stream kind,
 * card type, service name and tuning summary. Each property reads the wrapped stream on every
 * call, so later changes to that object show up.
 */
using System;
using System.Collections.Generic;

using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process
{
    public class UiCardStream
    {
        public UiCardStream(CardStream cardStream)
        {
            this.CardStream = cardStream;
        }

        /// <summary>
        /// The wrapped stream; every other property except IsSelected reads from it.
        /// </summary>
        public CardStream CardStream { get; private set; }

        public Guid CardId
        {
            get { return this.CardStream.CardId; }
        }

        public string CardName
        {
            get { return this.CardStream.CardName; }
        }

        /// <summary>
        /// Adds the card number only when it is positive: number 2 with name "Tuner" gives "#2
        /// (Tuner)", and number 0 gives "(Tuner)".
        /// </summary>
        public string CardFullName
        {
            get
            {
                string displayString = String.Empty;
                if (this.CardStream.CardNumber > 0)
                {
                    displayString = "#" + this.CardStream.CardNumber.ToString() + " ";
                }
                displayString = displayString + "(" + this.CardStream.CardName + ")";
                return displayString;
            }
        }

        /// <summary>
        /// Checks the stream subclasses in this order and returns "?" for any other kind.
        /// </summary>
        public string Type
        {
            get
            {
                if (this.CardStream is CardLiveStream)
                {
                    return "Live";
                }
                else if (this.CardStream is CardRecordingStream)
                {
                    return "Recording";
                }
                else if (this.CardStream is CardEpgStream)
                {
                    return "EPG";
                }
                else if (this.CardStream is CardDumpStream)
                {
                    return "Dumping";
                }
                return "?";
            }
        }

        /// <summary>
        /// Maps the four known card types to their display names; any other value shows as "?".
        /// </summary>
        public string CardType
        {
            get
            {
                string type = "?";
                switch (this.CardStream.CardType)
                {
                    case DataContracts.CardType.DVBC:
                        type = "DVB-C";
                        break;
                    case DataContracts.CardType.DVBS:
                        type = "DVB-S";
                        break;
                    case DataContracts.CardType.DVBT:
                        type = "DVB-T";
                        break;
                    case DataContracts.CardType.ATSC:
                        type = "ATSC";
                        break;
                }
                return type;
            }
        }

        /// <summary>
        /// A service "A" with provider "P" shows as "A (P)"; with no provider it shows just "A".
        /// </summary>
        public string FullServiceName
        {
            get
            {
                string name = this.CardStream.ServiceDisplayName;
                if (!String.IsNullOrEmpty(this.CardStream.Tuning.ProviderName))
                {
                    name = name + " (" + this.CardStream.Tuning.ProviderName + ")";
                }
                return name;
            }
        }

        /// <summary>
        /// Gives the tuning's own text, then the SID as at least four lowercase hex digits, then "
        /// FTA" for free-to-air; a SID of 300 shows as "SID:0x012c".
        /// </summary>
        public string TuningInfo
        {
            get
            {
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} SID:0x{1:x4}{2}", this.CardStream.Tuning.ToString(), this.CardStream.Tuning.SID, this.CardStream.Tuning.IsFreeToAir ? " FTA" : "");
            }
        }

        /// <summary>
        /// Holds the UI's selection state; nothing in this class reads it.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Wraps each stream, in the order given, into a new list.
        /// </summary>
        public static IList<UiCardStream> ToUiCardStreams(IList<CardStream> cardStreams)
        {
            List<UiCardStream> list = new List<UiCardStream>();
            foreach (CardStream cardStream in cardStreams)
            {
                list.Add(new UiCardStream(cardStream));
            }
            return list;
        }
    }
}
