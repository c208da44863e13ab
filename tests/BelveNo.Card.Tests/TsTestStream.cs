using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BelveNo.Card.Tests
{
    public class TestService
    {
        public int Sid, PmtPid, VideoPid, AudioPid, PcrPid;
        public string Name, Provider = "Test Provider", EventTitle = "News";
    }

    /// <summary>
    /// Writes the transport stream of one multiplex as a stand-in tuner file: PAT, PMT, SDT, NIT
    /// and EIT sections with their CRC once every TableFrames frames, then per frame one PCR, one
    /// video and one audio PES packet with PTS for each service.
    /// </summary>
    public class TsTestStream
    {
        public int Tsid = 1, Onid = 0x22, Frequency = 11362000, SymbolRate = 27500, OrbitalPosition = 192, TableFrames = 5;
        public DateTime EventStart = new DateTime(2026, 12, 14, 20, 0, 0, DateTimeKind.Utc);
        public List<TestService> Services = new List<TestService>
        {
            new TestService { Sid = 101, PmtPid = 0x100, VideoPid = 0x200, AudioPid = 0x201, PcrPid = 0x210, Name = "Test One" },
            new TestService { Sid = 102, PmtPid = 0x101, AudioPid = 0x301, PcrPid = 0x310, Name = "Test Radio", EventTitle = "Music" },
        };

        private readonly Dictionary<int, int> _counters = new Dictionary<int, int>();
        private readonly List<byte[]> _packets = new List<byte[]>();

        public static uint Crc32(byte[] data, int offset, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= (uint)data[i] << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
            }
            return crc;
        }

        public static byte[] Section(int tableId, int extension, params byte[][] body)
        {
            var data = new List<byte> { (byte)tableId, 0, 0, (byte)(extension >> 8), (byte)extension, 0xC1, 0, 0 };
            body.ToList().ForEach(data.AddRange);
            int length = data.Count + 4 - 3;
            data[1] = (byte)(0xB0 | (length >> 8));
            data[2] = (byte)length;
            uint crc = Crc32(data.ToArray(), 0, data.Count);
            data.AddRange(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
            return data.ToArray();
        }

        private static byte[] B(params int[] values)
        {
            return values.Select(v => (byte)v).ToArray();
        }

        private static byte[] Text(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            return new[] { (byte)bytes.Length }.Concat(bytes).ToArray();
        }

        private static byte[] Descriptor(int tag, params byte[][] content)
        {
            byte[] data = content.SelectMany(c => c).ToArray();
            return new[] { (byte)tag, (byte)data.Length }.Concat(data).ToArray();
        }

        private static byte[] Loop(byte[] data)
        {
            return B(0xF0 | (data.Length >> 8), data.Length).Concat(data).ToArray();
        }

        private static int Bcd(int value)
        {
            return (value / 10 << 4) | (value % 10);
        }

        public byte[] Pat()
        {
            return Section(0x00, Tsid, B(0, 0, 0xE0, 0x10), Services.SelectMany(s => B(s.Sid >> 8, s.Sid, 0xE0 | (s.PmtPid >> 8), s.PmtPid)).ToArray());
        }

        public byte[] Pmt(TestService s)
        {
            var streams = new List<byte>();
            if (s.VideoPid > 0)
            {
                streams.AddRange(B(0x02, 0xE0 | (s.VideoPid >> 8), s.VideoPid, 0xF0, 0));
            }
            streams.AddRange(B(0x03, 0xE0 | (s.AudioPid >> 8), s.AudioPid, 0xF0, 6));
            streams.AddRange(Descriptor(0x0A, Encoding.ASCII.GetBytes("eng"), B(0)));
            return Section(0x02, s.Sid, B(0xE0 | (s.PcrPid >> 8), s.PcrPid, 0xF0, 0), streams.ToArray());
        }

        public byte[] Sdt()
        {
            var services = Services.SelectMany(s =>
            {
                byte[] descriptor = Descriptor(0x48, B(s.VideoPid > 0 ? 1 : 2), Text(s.Provider), Text(s.Name));
                return B(s.Sid >> 8, s.Sid, 0xFC, 0x80 | (descriptor.Length >> 8), descriptor.Length).Concat(descriptor);
            });
            return Section(0x42, Tsid, B(Onid >> 8, Onid, 0xFF), services.ToArray());
        }

        public byte[] Nit()
        {
            int f = Frequency / 10, sr = SymbolRate * 10;
            byte[] delivery = Descriptor(0x43, B(Bcd(f / 1000000), Bcd(f / 10000 % 100), Bcd(f / 100 % 100), Bcd(f % 100),
                Bcd(OrbitalPosition / 100), Bcd(OrbitalPosition % 100), 0x81, Bcd(sr / 100000), Bcd(sr / 1000 % 100), Bcd(sr / 10 % 100), (sr % 10 << 4) | 0x03));
            byte[] serviceList = Descriptor(0x41, Services.SelectMany(s => B(s.Sid >> 8, s.Sid, s.VideoPid > 0 ? 1 : 2)).ToArray());
            byte[] transport = B(Tsid >> 8, Tsid, Onid >> 8, Onid).Concat(Loop(delivery.Concat(serviceList).ToArray())).ToArray();
            return Section(0x40, Onid, Loop(Descriptor(0x40, Encoding.ASCII.GetBytes("Test Network"))), Loop(transport));
        }

        public byte[] Eit(TestService s)
        {
            int mjd = (int)(EventStart.Date - new DateTime(1858, 11, 17)).TotalDays;
            byte[] descriptors = Descriptor(0x4D, Encoding.ASCII.GetBytes("eng"), Text(s.EventTitle), Text("About " + s.EventTitle))
                .Concat(Descriptor(0x54, B(0x20, 0))).Concat(Descriptor(0x55, Encoding.ASCII.GetBytes("GBR"), B(9))).ToArray();
            byte[] evt = B(0, 1, mjd >> 8, mjd, Bcd(EventStart.Hour), Bcd(EventStart.Minute), 0, 0, 0x30, 0, 0x80 | (descriptors.Length >> 8), descriptors.Length)
                .Concat(descriptors).ToArray();
            return Section(0x4E, s.Sid, B(Tsid >> 8, Tsid, Onid >> 8, Onid, 0, 0x4E), evt);
        }

        private byte[] NewPacket(int pid, bool start, int adaptation)
        {
            int cc;
            _counters.TryGetValue(pid, out cc);
            _counters[pid] = cc + 1;
            byte[] packet = Enumerable.Repeat((byte)0xFF, 188).ToArray();
            packet[0] = 0x47;
            packet[1] = (byte)((start ? 0x40 : 0) | (pid >> 8));
            packet[2] = (byte)pid;
            packet[3] = (byte)(adaptation | (cc & 0x0F));
            _packets.Add(packet);
            return packet;
        }

        public void AddSection(int pid, byte[] section)
        {
            byte[] data = new byte[] { 0 }.Concat(section).ToArray();
            for (int offset = 0; offset < data.Length; offset += 184)
            {
                Array.Copy(data, offset, NewPacket(pid, offset == 0, 0x10), 4, Math.Min(184, data.Length - offset));
            }
        }

        public void AddPcr(int pid, long pcr)
        {
            byte[] packet = NewPacket(pid, false, 0x20);
            packet[4] = 183;
            packet[5] = 0x10;
            byte[] clock = B((int)(pcr >> 25), (int)(pcr >> 17), (int)(pcr >> 9), (int)(pcr >> 1), (int)((pcr & 1) << 7) | 0x7E, 0);
            Array.Copy(clock, 0, packet, 6, 6);
        }

        public void AddPes(int pid, int streamId, long pts)
        {
            byte[] packet = NewPacket(pid, true, 0x10);
            byte[] header = B(0, 0, 1, streamId, 0, 0, 0x80, 0x80, 5,
                0x21 | (int)((pts >> 29) & 0x0E), (int)(pts >> 22), (int)((pts >> 14) & 0xFE) | 1, (int)(pts >> 7), (int)((pts << 1) & 0xFE) | 1);
            Array.Copy(header, 0, packet, 4, header.Length);
        }

        public void AddTables()
        {
            AddSection(0x00, Pat());
            Services.ForEach(s => AddSection(s.PmtPid, Pmt(s)));
            AddSection(0x11, Sdt());
            AddSection(0x10, Nit());
            Services.ForEach(s => AddSection(0x12, Eit(s)));
        }

        public void AddFrames(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                if (frame % TableFrames == 0)
                {
                    AddTables();
                }
                long clock = 90000 + frame * 3600L;
                foreach (TestService s in Services)
                {
                    AddPcr(s.PcrPid, clock);
                    if (s.VideoPid > 0)
                    {
                        AddPes(s.VideoPid, 0xE0, clock + 9000);
                    }
                    AddPes(s.AudioPid, 0xC0, clock + 9000);
                }
            }
        }

        public List<byte[]> Packets
        {
            get { return _packets; }
        }

        /// <summary>Writes the stream as "frequency".ts into a new tuner folder of the given kind.</summary>
        public string WriteTunerFolder(string rootFolder, string tunerName, int frames)
        {
            string tunerFolder = Path.Combine(rootFolder, tunerName);
            Directory.CreateDirectory(tunerFolder);
            AddFrames(frames);
            File.WriteAllBytes(Path.Combine(tunerFolder, Frequency + ".ts"), _packets.SelectMany(p => p).ToArray());
            return tunerFolder;
        }
    }
}
