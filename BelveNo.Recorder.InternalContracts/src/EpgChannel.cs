/*
 * Serializable EPG data for one channel: the card type used, the network, transport stream and
 * service ids, and its programs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.InternalContracts
{
  [DataContract]
  public class EpgChannel
  {
    public EpgChannel(CardType cardType)
    {
      this.CardType = cardType;
      // Starts empty for constructed instances; deserialization skips constructors, so there the
      // list comes from the data.
      this.Programs = new List<EpgProgram>();
    }

    [DataMember]
    public CardType CardType { get; private set; }

    [DataMember]
    public int NetworkId { get; set; }

    [DataMember]
    public int TransportStreamId { get; set; }

    [DataMember]
    public int ServiceId { get; set; }

    [DataMember]
    public List<EpgProgram> Programs { get; set; }
  }
}
