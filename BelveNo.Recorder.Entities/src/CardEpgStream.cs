/*
 * Card stream that adds no members; its constructor only sets Type to EpgStream.
 */
using System;
using System.Runtime.Serialization;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class CardEpgStream : CardStream
  {
    public CardEpgStream()
      : base()
    {
      Type = CardStreamType.EpgStream;
    }
  }
} 
