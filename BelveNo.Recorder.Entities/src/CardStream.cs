/*
 * Abstract serializable base for a card stream: the stream's ID and number, the card and service
 * it uses, the tuning, and a creation time. Type is set once by each subclass constructor.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public abstract class CardStream
  {
    [DataMember]
    public Guid CardStreamId { get; set; }
    [DataMember]
    public int CardStreamNumber { get; set; }
    /// <summary>
    /// The setter is protected, so outside the class hierarchy Type can be read but not changed.
    /// </summary>
    [DataMember]
    public CardStreamType Type { get; protected set; }

    [DataMember]
    public Guid CardId { get; set; }
    [DataMember]
    public int CardNumber { get; set; }
    [DataMember]
    public string CardName { get; set; }
    [DataMember]
    public CardType CardType { get; set; }

    [DataMember]
    public Guid ServiceId { get; set; }
    [DataMember]
    public ServiceType ServiceType { get; set; }
    [DataMember]
    public string ServiceDisplayName { get; set; }
    [DataMember]
    public int? ServiceLogicalChannelNumber { get; set; }
    [DataMember]
    public ITuning Tuning { get; set; }

    [DataMember]
    public DateTime Created { get; set; }
  }
} 
