/*
 * Card stream whose constructor sets Type to LiveStream, adding a serialized mode, a stream URI
 * and a timeshift file name.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class CardLiveStream : CardStream
  {
    public CardLiveStream()
      : base()
    {
      Type = CardStreamType.LiveStream;
    }

    [DataMember]
    public LiveStreamMode Mode { get; set; }
    [DataMember]
    public string StreamUri { get; set; }
    [DataMember]
    public string TimeshiftFile { get; set; }
  }
} 
