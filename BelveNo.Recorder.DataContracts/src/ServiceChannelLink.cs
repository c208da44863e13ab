namespace BelveNo.Recorder.DataContracts
{
    using System;

    /// <summary>
    /// A ServiceChannelLink holds info about a channel that links to another
    /// service (one with guide data whose information will be shown on this service too).
    /// </summary>
    public class ServiceChannelLink
    {
        /// <summary>
        /// The id of the linked service.
        /// </summary>
        public Guid ServiceId { get; set; }

        /// <summary>
        /// The id of the service that has the guide data that this service should show as well.
        /// </summary>
        public Guid LinkedChannelId { get; set; }

        /// <summary>
        /// The DisplayName of the channel that is linked to.
        /// </summary>
        public string LinkedChannelName { get; set; }
    }
}
