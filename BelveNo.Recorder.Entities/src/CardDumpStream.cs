/*
 * Card stream whose constructor sets Type to DumpStream after the base constructor runs, and which
 * adds a serialized file path.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class CardDumpStream : CardStream
  {
    public CardDumpStream()
      : base()
    {
      Type = CardStreamType.DumpStream;
    }

    [DataMember]
    public string FilePath { get; set; }
  }
} 
