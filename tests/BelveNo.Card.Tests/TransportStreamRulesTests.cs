using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Graph.TransportStream;
using BelveNo.Recorder.Graph.TransportStream.Epg;
using BelveNo.Recorder.Graph.TransportStream.Processors;
using Xunit;

namespace BelveNo.Card.Tests
{
    public class TransportStreamRulesTests
    {
        internal static unsafe void Feed(TsParser parser, IEnumerable<byte[]> packets)
        {
            foreach (byte[] packet in packets)
            {
                fixed (byte* p = packet)
                {
                    parser.ProcessPacket(p);
                }
            }
        }

        private static List<byte[]> ReadPackets(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            return Enumerable.Range(0, data.Length / 188).Select(i => data.Skip(i * 188).Take(188).ToArray()).ToList();
        }

        private static int Pid(byte[] packet)
        {
            return ((packet[1] & 0x1F) << 8) | packet[2];
        }

        [Fact]
        public void ScanParsesPatPmtSdtNitAndDropsSectionsWithBadCrc()
        {
            var stream = new TsTestStream();
            stream.AddSection(0x11, CorruptedSdt(stream));
            stream.AddFrames(10);
            using (var parser = new TsParser())
            {
                var scan = new ScanProcessor();
                scan.SetScanningTimeoutSeconds(1);
                parser.AddProcessor(scan);
                Feed(parser, stream.Packets);

                var programs = scan.GetFoundTsPrograms().OrderBy(p => p.ServiceId).ToList();
                Assert.Equal(new[] { "Test One", "Test Radio" }, programs.Select(p => p.ServiceName));
                Assert.Equal("Test Provider", programs[0].ProviderName);
                Assert.Equal(new[] { 0x200, 0x201 }, programs[0].Streams.Select(s => s.ElementaryPid));
                Assert.True(programs[0].Streams[0].IsVideo && programs[1].Streams[0].IsAudio);
                Assert.Equal(0x310, programs[1].PcrPid);

                var delivery = scan.GetFoundNitDeliverySystems().Single();
                Assert.Equal(11362000, delivery.Frequency);
                Assert.Equal(27500, delivery.SymbolRate);
                Assert.Equal(192, delivery.OrbitalPosition);
                Assert.Equal(new[] { 101, 102 }, delivery.TsPrograms.Select(p => p.ServiceId).OrderBy(i => i));
            }
        }

        [Fact]
        public void ScanFindsAServiceWhosePmtSpansTwoPacketsOnAPidSharedWithAOnePacketPmt()
        {
            var stream = new TsTestStream();
            stream.Services[1].PmtPid = 0x100;
            byte[] info = new byte[] { 0x0A, 4, (byte)'e', (byte)'n', (byte)'g', 0, 0xFE, 200 }.Concat(new byte[200]).ToArray();
            byte[] es = new byte[] { 0x03, 0xE3, 0x01, (byte)(0xF0 | (info.Length >> 8)), (byte)info.Length }.Concat(info).ToArray();
            byte[] twoPacketPmt = TsTestStream.Section(0x02, 102, new byte[] { 0xE3, 0x10, 0xF0, 0 }, es);
            for (int i = 0; i < 5; i++)
            {
                stream.AddSection(0x00, stream.Pat());
                stream.AddSection(0x100, stream.Pmt(stream.Services[0]));
                stream.AddSection(0x100, twoPacketPmt);
                stream.AddSection(0x11, stream.Sdt());
            }
            using (var parser = new TsParser())
            {
                var scan = new ScanProcessor();
                scan.SetScanningTimeoutSeconds(1);
                parser.AddProcessor(scan);
                Feed(parser, stream.Packets);

                var programs = scan.GetFoundTsPrograms().OrderBy(p => p.ServiceId).ToList();
                Assert.Equal(new[] { "Test One", "Test Radio" }, programs.Select(p => p.ServiceName));
                Assert.Equal(0x310, programs[1].PcrPid);
            }
        }

        private static byte[] CorruptedSdt(TsTestStream stream)
        {
            var other = new TsTestStream();
            other.Services.ForEach(s => s.Name = "Corrupted");
            byte[] sdt = other.Sdt();
            sdt[sdt.Length - 1] ^= 0xFF;
            return sdt;
        }

        [Fact]
        public void CrcOfSectionWithItsCrcIsZero()
        {
            byte[] pat = new TsTestStream().Pat();
            Assert.Equal(TsTestStream.Crc32(pat, 0, pat.Length - 4), DvbCrc32.ComputeHash(pat, 0, pat.Length - 4));
            Assert.Equal(0u, DvbCrc32.ComputeHash(pat, 0, pat.Length));
        }

        [Fact]
        public void EitGivesProgrammeInPreferredLanguageWithRatingOfCountry()
        {
            var stream = new TsTestStream();
            byte[] eit = stream.Eit(stream.Services[0]);
            var channels = new List<EpgChannel>();
            new EitSection(channels, eit, Encoding.ASCII, "gbr", new[] { "deu", "eng" });

            var channel = channels.Single();
            Assert.Equal(new[] { 0x22, 1, 101 }, new[] { channel.NetworkId, channel.TransportStreamId, channel.ServiceId });
            var program = channel.Programs.Single();
            Assert.Equal(stream.EventStart, program.StartTimeUtc);
            Assert.Equal(stream.EventStart.AddMinutes(30), program.StopTimeUtc);
            Assert.Equal("News", program.LanguageInfo.Title);
            Assert.Equal("eng", program.LanguageInfo.LanguageCode);
            Assert.Equal(12, program.CountryInfo.ParentalRatingAge);
            Assert.Equal(new[] { 0x20 }, program.CategoryCodes);
        }

        [Fact]
        public void RecorderRemapsPidsAndInsertsPatAndPmt()
        {
            var stream = new TsTestStream();
            stream.AddFrames(200);
            string file = Path.Combine(Path.GetTempPath(), "rec-" + Guid.NewGuid() + ".ts");
            try
            {
                using (var parser = new TsParser())
                {
                    var recorder = new TsRecorderProcessor() { OutputFileName = file };
                    parser.AddProcessor(recorder);
                    recorder.SetServiceToDemux(ServiceType.Tv, 101, false);
                    parser.StartServiceLookup(new DvbSTuning() { SID = 101, TSID = 1, ONID = 0x22, Frequency = 11362000 });
                    recorder.CreateOutputFile();
                    Feed(parser, stream.Packets);
                    parser.RemoveProcessor(recorder, true);
                }

                var packets = ReadPackets(file);
                Assert.Equal(0, Pid(packets[0]));
                Assert.True(packets.All(p => p[0] == 0x47));
                Assert.Subset(new HashSet<int> { 0, 0x42, 0x100, 0x120, 0x1FF }, new HashSet<int>(packets.Select(Pid)));
                Assert.Contains(packets, p => Pid(p) == 0x100);
                Assert.Contains(packets, p => Pid(p) == 0x120);

                byte[] pmt = packets.First(p => Pid(p) == 0x42).Skip(5).ToArray();
                int pmtLength = (((pmt[1] & 0x0F) << 8) | pmt[2]) + 3;
                Assert.Equal(0u, TsTestStream.Crc32(pmt, 0, pmtLength));
                Assert.Equal(0x1FF, ((pmt[8] & 0x1F) << 8) | pmt[9]);
                Assert.Equal(new[] { 0x02, 0x01, 0x00, 0x03, 0x01, 0x20 }, new[] { pmt[12], pmt[13] & 0x1F, pmt[14], pmt[17], pmt[18] & 0x1F, pmt[19] });
                byte[] pat = packets[0].Skip(5).ToArray();
                Assert.Equal(0u, TsTestStream.Crc32(pat, 0, 16));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TimeshiftBufferMovesToNextPreallocatedFileWhenOneIsFull()
        {
            var stream = new TsTestStream();
            stream.Services.RemoveAt(1);
            stream.AddFrames(2000);
            string folder = Path.Combine(Path.GetTempPath(), "tshift-" + Guid.NewGuid());
            string index = Path.Combine(folder, "Card1-1-1.ts.tsbuffer");
            var settings = new Dictionary<string, string> { { "TimeshiftFilesCount", "3" }, { "TimeshiftFileSizeInMB", "1" } };
            try
            {
                using (var parser = new TsParser())
                {
                    var live = LiveTimeshiftRecorderProcessor.Create(index, ServiceType.Tv, settings);
                    parser.AddProcessor(live);
                    live.SetServiceToDemux(ServiceType.Tv, 101, false);
                    parser.StartServiceLookup(new DvbSTuning() { SID = 101, TSID = 1, ONID = 0x22, Frequency = 11362000 });
                    live.CreateOutputFile();
                    long fileLength = 100L * 5578 * 188;
                    for (int i = 0; i * stream.Packets.Count * 188L < fileLength * 3 / 2; i++)
                    {
                        Feed(parser, stream.Packets);
                    }
                    parser.RemoveProcessor(live, true);
                    Assert.All(Directory.GetFiles(folder, "*.ts"), f => Assert.Equal(fileLength, new FileInfo(f).Length));
                }

                byte[] data = File.ReadAllBytes(index);
                Assert.Equal(2, BitConverter.ToInt32(data, 8));
                string[] names = Encoding.Unicode.GetString(data, 16, data.Length - 16).Split('\0');
                Assert.Equal(new[] { "Card1-1-1.ts1.ts", "Card1-1-1.ts2.ts", "" }, names.Take(3).Select(Path.GetFileName));
                Assert.True(File.Exists(Path.Combine(folder, "Card1-1-1.ts3.ts")));
                Assert.InRange(BitConverter.ToInt64(data, 0), 1, 100L * 5578 * 188);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
