/*
 * Plain holder for one channel entry's short name, channel numbers, stream and service ids,
 * service type and free-to-air flag, with no logic.
 */
namespace BelveNo.Recorder.Graph.TransportStream
{
    internal class VctEntry
    {

        public string ShortName { get; set; }

        public int MajorChannelNumber { get; set; }

        public int MinorChannelNumber { get; set; }

        public int TransportStreamId { get; set; }

        public int ServiceId { get; set; }

        public int ServiceType { get; set; }

        public bool FreeToAir { get; set; }
    }
}
