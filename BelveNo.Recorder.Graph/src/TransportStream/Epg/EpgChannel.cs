using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.InternalContracts;

namespace BelveNo.Recorder.Graph.TransportStream.Epg
{
    /// <summary>
    /// The programmes grabbed for one service, identified by network, transport stream and service.
    /// </summary>
    public class EpgChannel
    {
        public EpgChannel()
        {
            Programs = new List<EpgProgram>();
        }

        public int NetworkId { get; set; }
        public int TransportStreamId { get; set; }
        public int ServiceId { get; set; }
        public List<EpgProgram> Programs { get; private set; }

        public BelveNo.Recorder.InternalContracts.EpgChannel ToDataContract(CardType cardType)
        {
            return new BelveNo.Recorder.InternalContracts.EpgChannel(cardType)
            {
                NetworkId = NetworkId,
                TransportStreamId = TransportStreamId,
                ServiceId = ServiceId,
                Programs = new List<EpgProgram>(Programs)
            };
        }
    }
}
