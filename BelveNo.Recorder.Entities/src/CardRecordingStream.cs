/*
 * Card stream whose constructor sets Type to RecordingStream and which adds a serialized file
 * path.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class CardRecordingStream : CardStream
  {
    public CardRecordingStream()
      : base()
    {
      Type = CardStreamType.RecordingStream;
    }

    [DataMember]
    public string FilePath { get; set; }
  }
} 
