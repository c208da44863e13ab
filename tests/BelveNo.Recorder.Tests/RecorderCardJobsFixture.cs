using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BelveNo.Card.Tests;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.ServiceAgents;
using Xunit;

namespace BelveNo.Recorder.Tests
{
    /// <summary>
    /// Runs apart from the other recorder tests, which point the shared service agents at their recorder.
    /// </summary>
    [CollectionDefinition("RecorderCardJobs", DisableParallelization = true)]
    public class RecorderCardJobsCollection : ICollectionFixture<RecorderCardJobsFixture>
    {
    }

    /// <summary>
    /// The recorder started by its README command from a folder of its own (admin port 49901, card callback 49903, card host n on 49904+2n), with one
    /// stand-in DVB-S tuner playing the test helper's stream, scanned once through the admin agent.
    /// </summary>
    public sealed class RecorderCardJobsFixture : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _log = new StringBuilder();
        private readonly object _scanLock = new object();
        public readonly TsTestStream Stream = new TsTestStream();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "recorder-jobs-" + Guid.NewGuid().ToString("N"));
        public readonly string TunerPath;
        public CardError ScanResult;
        public IList<Service> NewServices;
        public int SignalQuality;

        public RecorderCardJobsFixture()
        {
            // The recorder's own build folder, which holds the card host too (tests/X/bin/<configuration>/<framework>).
            string output = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string recorder = Path.Combine(output, "..", "..", "..", "..", "..", "BelveNo.Recorder", "bin", Path.GetFileName(Path.GetDirectoryName(output)), Path.GetFileName(output));
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(recorder).Where(f => !f.EndsWith(".db")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            string config = File.ReadAllText(Path.Combine(recorder, "BelveNo.Recorder.exe.config"));
            File.WriteAllText(Path.Combine(Folder, "BelveNo.Recorder.exe.config"), config.Replace("49943", "49900").Replace("49944", "49901").Replace("49946", "49902"));
            string tuningFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELVENO", "Tuning");
            Directory.CreateDirectory(tuningFolder);
            foreach (string file in Directory.GetFiles(Path.Combine(recorder, "Tuning")))
            {
                File.Copy(file, Path.Combine(tuningFolder, Path.GetFileName(file)), true);
            }
            // A second television service on the transponder; the tables come once per 1,009 packets (125 frames of 8 packets), as
            // sparse as a card must cope with.
            Stream.Services.Add(new TestService { Sid = 103, PmtPid = 0x102, VideoPid = 0x220, AudioPid = 0x221, PcrPid = 0x230, Name = "Test Two" });
            Stream.TableFrames = 125;
            TunerPath = Stream.WriteTunerFolder(Path.Combine(Folder, "tuners"), "Jobs Tuner.dvbs", 625);

            var startInfo = new ProcessStartInfo("mono", "BelveNo.Recorder.exe")
            {
                WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["VirtualTunerFolder"] = Path.Combine(Folder, "tuners");
            startInfo.EnvironmentVariables["CardCallbackUrl"] = "net.tcp://localhost:49903/BelveNo.Recorder.CardCallback";
            startInfo.EnvironmentVariables["CardHostBasePort"] = "49904";
            _process = Process.Start(startInfo);
            _process.OutputDataReceived += (s, e) => { lock (_log) { _log.AppendLine(e.Data); } };
            _process.ErrorDataReceived += (s, e) => { lock (_log) { _log.AppendLine(e.Data); } };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            try
            {
                WaitFor(() => Log.Contains("Service started.") || _process.HasExited, 60);
                ServiceChannelFactories.Initialize(new ServerSettings { ServerName = Dns.GetHostName(), Port = 49901 }, true);
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        public string Log
        {
            get { lock (_log) { return _log.ToString(); } }
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime until = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(100))
            {
                if (DateTime.Now > until)
                {
                    return false;
                }
            }
            return true;
        }

        public DataContracts.Card Card()
        {
            using (var agent = new RecorderAdminServiceAgent())
            {
                return agent.GetCards().Single(c => c.DevicePath == TunerPath);
            }
        }

        /// <summary>Scans the stream's transponder once (the card gets the satellite at its position first).</summary>
        public Guid ServiceId(string name)
        {
            lock (_scanLock)
            {
                if (NewServices == null)
                {
                    Guid cardId = Card().CardId;
                    using (var agent = new RecorderAdminServiceAgent())
                    {
                        agent.SaveSatellites(cardId, new List<Satellite> { new Satellite { SatelliteId = Guid.NewGuid(), CardId = cardId, OrbitalPosition = Stream.OrbitalPosition, Name = "Jobs Sat" } });
                        IList<Service> updated;
                        int strength;
                        Assert.Equal(CardError.Success, agent.StartScanning(cardId));
                        var transponder = new DvbSTransponder { Frequency = Stream.Frequency, SymbolRate = 22000, OrbitalPosition = Stream.OrbitalPosition };
                        ScanResult = agent.ScanTransponder(cardId, transponder, ScanTransponderMode.UseNit, 0, out NewServices, out updated, out SignalQuality, out strength);
                        Assert.Equal(CardError.Success, agent.StopScanning(cardId));
                    }
                }
            }
            return NewServices.Single(s => s.DisplayName == name).ServiceId;
        }

        private static IEnumerable<int> Children(int pid)
        {
            foreach (string stat in Directory.GetDirectories("/proc").Select(d => Path.Combine(d, "stat")))
            {
                string[] fields;
                try
                {
                    string text = File.ReadAllText(stat);
                    fields = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
                }
                catch (Exception)
                {
                    continue;
                }
                if (fields[1] == pid.ToString())
                {
                    yield return Int32.Parse(Path.GetFileName(Path.GetDirectoryName(stat)));
                }
            }
        }

        /// <summary>Asks the recorder to stop (Enter); ends it and its card hosts by id if they stay.</summary>
        public bool Stop()
        {
            List<int> cardHosts = Children(_process.Id).ToList();
            _process.StandardInput.WriteLine();
            bool stopped = _process.WaitForExit(30000);
            if (!stopped)
            {
                _process.Kill();
            }
            foreach (int pid in cardHosts)
            {
                try
                {
                    Process cardHost = Process.GetProcessById(pid);
                    if (!cardHost.WaitForExit(5000))
                    {
                        cardHost.Kill();
                        stopped = false;
                    }
                }
                catch (ArgumentException)
                {
                }
            }
            return stopped;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                Stop();
            }
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RecorderCardJobs.log"), Log);
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
