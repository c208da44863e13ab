/*
 * Reassembles PSI sections of one PID from transport packets, checking the continuity counter and
 * a DVB CRC-32 before handing each section to a callback. ProcessPacket sizes a buffer from the
 * section header and fills it across packets. It calls the callback once the buffer is full and
 * the CRC checks out, then resets to wait for the next section. For a PMT that starts in a packet,
 * further sections packed into the same packet are collected in SectionDatas.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelveNo.Recorder.Graph.TransportStream
{

  public class TsSection
  {
    public const int PacketSize = TsPacket.Length;

    /// <summary>
    /// _offset counts bytes already copied into _data, and _sectionLength is the full section size
    /// including its three header bytes.
    /// </summary>
    private byte[] _data;
    private int _offset;
    private int _nextContinuityCounter;
    private int _sectionLength;

    public TsSection(int pid)
    {
      Pid = pid;
    }

    public bool IsComplete { get; private set; }

    public void Reset()
    {
      _data = null;
      _offset = 0;
      _nextContinuityCounter = 0;
      SectionData = null;
      SectionDatas = null;
      IsComplete = false;
    }

    internal unsafe void ProcessPacket(byte* packet, Action<TsSection> process)
    {
      if (!IsComplete)
      {
        if (TsPacket.GetPid(packet) == Pid)
        {
          if (TsPacket.GetHasPayload(packet))
          {
            // A continuation packet is accepted only when its 4-bit counter follows the previous
            // one, for example 15 then 0; a packet that starts a payload unit is always accepted.
            if (TsPacket.GetPayloadUnitStart(packet) || TsPacket.GetContinuityCounter(packet) == _nextContinuityCounter)
            {
              int pos = 4;

              if (TsPacket.GetHasAdaptationFields(packet))
              {
                // Byte 4 holds the adaptation field length, which excludes itself: a length of 7
                // moves the payload start to 4 + 7 + 1 = 12.
                pos += *(packet + 4) + 1;
              }

              if (pos < 188 && TsPacket.GetPayloadUnitStart(packet))
              {
                // The pointer field counts the bytes that still belong to the previous section
                // before the new one begins.
                int pointerField = packet[pos];
                if (_data != null)
                {
                  // Finishes the open section only when the pointer field covers exactly the bytes
                  // it still lacks and they lie inside the packet.
                  if (pointerField == _sectionLength - _offset && pos + 1 + pointerField <= 188)
                  {
                    Marshal.Copy(new IntPtr(packet + pos + 1), _data, _offset, pointerField);
                    _offset = _sectionLength;
                    var crc = DvbCrc32.ComputeHash(_data, 0, _sectionLength);
                    IsComplete = crc == 0;
                  }

                  // The open section goes to the callback whether or not it was finished, with
                  // IsComplete telling whether its CRC passed, and is then cleared.
                  SectionData = _data;
                  process(this);
                  Reset();
                }

                pos += pointerField + 1;
                // The table ID and both length bytes must lie inside the packet for the length to
                // be read; otherwise no section is started.
                if (pos < 185)
                {
                  // The low 12 bits of header bytes 1 and 2 plus the three header bytes: 0xB0,
                  // 0x0D gives 13 + 3 = 16 bytes.
                  _sectionLength = ((packet[pos + 1] & 0x0f) << 8) + packet[pos + 2] + 3;
                  _data = new byte[_sectionLength];
                  _offset = 0;
                }
                else
                {
                  Reset();
                }
              }

              if (_data != null)
              {
                int bytesAvailable = Math.Min(_data.Length - _offset, 188 - pos);
                if (bytesAvailable > 0)
                {
                  Marshal.Copy(new IntPtr(packet + pos), _data, _offset, bytesAvailable);
                  _offset += bytesAvailable;
                  // The counter wraps within four bits, so after 15 the next expected value is 0.
                  _nextContinuityCounter = (TsPacket.GetContinuityCounter(packet) + 1) & 0x0f;

                  if (_offset == _sectionLength)
                  {
                    // Hashing a full section, stored CRC included, yields zero when that CRC
                    // matches.
                    var crc = DvbCrc32.ComputeHash(_data, 0, _sectionLength);
                    if (crc == 0)
                    {
                      SectionData = _data;
                      IsComplete = true;

                      // Each extra section must fit inside the packet and pass its own CRC to be
                      // kept; one that fails is skipped over by its length.
                      if (TsPacket.GetPayloadUnitStart(packet) && SectionData[0] == (byte)TableId.ProgramMap)
                      {
                        SectionDatas = new List<byte[]>();
                        SectionDatas.Add(SectionData);

                        pos += _sectionLength;
                        while (pos + 4 < 188)
                        {
                          int extraSectionLength = ((packet[pos + 1] & 0x0f) << 8) + packet[pos + 2] + 3;
                          if (extraSectionLength == 0 || extraSectionLength > 188 - pos)
                          {
                            break;
                          }

                          byte[] sectionData = new byte[(extraSectionLength)];
                          Marshal.Copy(new IntPtr(packet + pos), sectionData, 0, Math.Min(extraSectionLength, 188 - pos));
                          crc = DvbCrc32.ComputeHash(sectionData, 0, extraSectionLength);
                          if (crc == 0)
                          {
                            SectionDatas.Add(sectionData);
                          }

                          pos += extraSectionLength;
                        }
                      }

                      process(this);
                    }
                    // Reset follows every full buffer, valid or not, so IsComplete is true only
                    // while the callback runs.
                    Reset();
                  }
                }
                else
                {
                  // No payload bytes could be copied, so the partial section is dropped.
                  Reset();
                }
              }
            }
          }
        }
      }
    }

    public int Pid { get; private set; }
    public byte[] SectionData { get; private set; }
    public List<byte[]> SectionDatas { get; set; }
  }
}
