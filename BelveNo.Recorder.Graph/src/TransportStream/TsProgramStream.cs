/*
 * Describes one elementary stream listed in a PMT: its type, PID, raw bytes and CA descriptors,
 * plus settable flags for AC-3, teletext and subtitles. Value equality over all of these lets
 * lists of streams be compared with SequenceEqual to detect a changed PMT.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.Recorder.Graph.TransportStream
{

  public class TsProgramStream
  {
    public TsProgramStream(byte streamType, int elementaryPid, byte[] rawStreamData)
    {
      StreamType = (TsProgramStreamType)streamType;
      ElementaryPid = elementaryPid;
      RawStreamData = rawStreamData;
      CaDescriptors = new List<CaDescriptor>();
    }

    /// <summary>
    /// Only the four listed video types count; any other stream type is neither video nor audio
    /// here.
    /// </summary>
    public bool IsVideo
    {
      get { return StreamType == TsProgramStreamType.VideoMP1 || StreamType == TsProgramStreamType.VideoMP2 || StreamType == TsProgramStreamType.VideoMP4 || StreamType == TsProgramStreamType.VideoH264; }
    }

    public bool IsAudio
    {
      get { return StreamType == TsProgramStreamType.AudioMP1 || StreamType == TsProgramStreamType.AudioMP2 || StreamType == TsProgramStreamType.AudioAac || StreamType == TsProgramStreamType.AudioLatmAac; }
    }

    public TsProgramStreamType StreamType { get; set; }
    public int ElementaryPid { get; set; }

    public bool IsAC3 { get; set; }

    public bool IsTeletext { get; set; }

    public bool IsSubtitling { get; set; }

    public byte[] RawStreamData { get; set; }
    public List<CaDescriptor> CaDescriptors { get; set; }

    public override bool Equals(object obj)
    {
      var tsProgramStream = obj as TsProgramStream;
      return tsProgramStream != null
        && tsProgramStream.StreamType == StreamType
        && tsProgramStream.ElementaryPid == ElementaryPid
        && tsProgramStream.IsAC3 == IsAC3
        && tsProgramStream.IsTeletext == IsTeletext
        && tsProgramStream.IsSubtitling == IsSubtitling
        && GraphUtil.ByteArrayCompare(tsProgramStream.RawStreamData, RawStreamData)
        && Enumerable.SequenceEqual(tsProgramStream.CaDescriptors, CaDescriptors);
    }

    /// <summary>
    /// Hashes only a subset of the fields that Equals compares, which still gives equal streams
    /// equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      return StreamType.GetHashCode() ^ ElementaryPid.GetHashCode() ^ IsAC3.GetHashCode() ^ IsTeletext.GetHashCode();
    }
  }
}
