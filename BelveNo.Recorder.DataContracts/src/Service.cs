namespace BelveNo.Recorder.DataContracts
{
    using System;

    /// <summary>
    /// A service is a program that occurs repeatedly, and may or may not be currently playing.
    /// E.g. in Europe Disney Channel and Discovery Chanel are services.
    /// </summary>
    public class Service
    {
        /// <summary>
        /// The id of the service.
        /// </summary>
        public Guid ServiceId { get; set; }

        /// <summary>
        /// Type of the service.
        /// </summary>
        public ServiceType ServiceType { get; set; }

        /// <summary>
        /// The displayname of the service (typically the channel name).
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The logical channel number of the service.
        /// </summary>
        public int? LogicalChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating wether the channel is visible in favorites lists.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// The timestamp of the last scan update [UTC].
        /// </summary>
        public DateTime LastScanUpdateTime { get; set; }

        /// <summary>
        /// The Sequence position used for sorting the channels.
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// Tuning flags specified in scan - may indicate special channels.
        /// </summary>
        public TuningFlags TuningFlags { get; set; }

        /// <summary>
        /// GetTuning reads only the one tuning that matches the card type, so the others may stay
        /// null.
        /// </summary>
        public AtscTuning AtscTuning { get; set; }

        public DvbSTuning DvbSTuning { get; set; }

        public DvbTTuning DvbTTuning { get; set; }

        public DvbCTuning DvbCTuning { get; set; }

        /// <summary>
        /// The 'parent' service of the current service. Not null if this service is
        /// linked to another service. The linked service does not have it's own
        /// guide data.
        /// </summary>
        public ServiceChannelLink ServiceChannelLink { get; set; }

        /// <summary>
        /// CardType is a [Flags] enum and the switch matches single values only. A combined value
        /// such as DvbS | DvbC falls through to the default.
        /// </summary>
        public ITuning GetTuning(CardType cardType)
        {
            switch (cardType)
            {
                case CardType.Atsc:
                    return this.AtscTuning;
                case CardType.DvbC:
                    return this.DvbCTuning;
                case CardType.DvbS:
                    return this.DvbSTuning;
                case CardType.DvbT:
                    return this.DvbTTuning;
                // Unknown and combined card types return null, as does any matching tuning that
                // was never set. Callers must check for null.
                default:
                    return null;
            }
        }
    }
}
