using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BelveNo.Card.Tests;
using BelveNo.CoreServices;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.ServiceAgents;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelveNo.Link.Tests
{
    /// <summary>
    /// The core host on a new database and the recorder (mono BelveNo.Recorder.exe, on ports of its
    /// own) with one stand-in DVB-S tuner playing the test stream; the tests call the recorder
    /// through its admin agent and the core through its facades.
    /// </summary>
    public sealed class LinkFixture : IDisposable
    {
        public const int CorePort = 49985;
        public const int RecorderTunerPort = 49981;
        private readonly CoreHost _core = new CoreHost();
        private Process _recorder;
        private readonly StringWriter _log = new StringWriter();
        private StreamWriter _logFile;
        public readonly TsTestStream Stream = new TsTestStream();
        public readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public LinkFixture()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Database=postgres;Username=belveno"))
            {
                connection.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS belveno_link_tests", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE belveno_link_tests", connection).ExecuteNonQuery();
            }
            _core.Start(CorePort);

            string config = Path.Combine(Folder, "BelveNo.Recorder.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(">49943<", ">" + RecorderTunerPort + "<").Replace(":49944/", ":49982/").Replace(":49946/", ":49983/"));
            File.Delete(Path.Combine(Folder, "BelveNo.Recorder.db"));
            string tuners = Path.Combine(Folder, "LinkTuners");
            foreach (string folder in new[] { tuners, this.RecordingFolder, this.TimeshiftFolder })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            Stream.EventStart = DateTime.UtcNow.Date.AddHours(20);
            this.TunerPath = Stream.WriteTunerFolder(tuners, "Link Tuner.dvbs", 500);
            string tuningFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELVENO", "Tuning");
            Directory.CreateDirectory(tuningFolder);
            foreach (string file in Directory.GetFiles(Path.Combine(Folder, "Tuning")))
            {
                File.Copy(file, Path.Combine(tuningFolder, Path.GetFileName(file)), true);
            }

            Directory.CreateDirectory(this.RecordingFolder);
            Directory.CreateDirectory(this.TimeshiftFolder);
            File.WriteAllText(Path.Combine(Folder, "smb.conf"), "[LinkRecordings]\npath = " + this.RecordingFolder + "\n[LinkTimeshift]\npath = " + this.TimeshiftFolder + "\n");

            StartRecorder();
            ServiceChannelFactories.Initialize(new ServerSettings { ServerName = Dns.GetHostName(), Port = 49982 }, true);
        }

        public string TunerPath { get; private set; }

        public string RecordingFolder
        {
            get { return Path.Combine(Folder, "LinkRecordings"); }
        }

        public string TimeshiftFolder
        {
            get { return Path.Combine(Folder, "LinkTimeshift"); }
        }

        public string Log
        {
            get { lock (_log) { return _log.ToString(); } }
        }

        public bool WaitFor(string text, int seconds)
        {
            for (DateTime until = DateTime.Now.AddSeconds(seconds); !this.Log.Contains(text); Thread.Sleep(100))
            {
                if (DateTime.Now > until || _recorder.HasExited)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs a database call on a thread of its own: Mono's WCF leaves an ambient transaction on
        /// the test thread, which the core's sessions and LINQ to SQL would join and never complete.
        /// </summary>
        public static T OffWcfThread<T>(Func<T> call)
        {
            T result = default(T);
            Exception error = null;
            var thread = new Thread(() => { try { result = call(); } catch (Exception ex) { error = ex; } });
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new AggregateException(error);
            }
            return result;
        }

        /// <summary>
        /// Starts the recorder, or stops it as a user would (Enter) and starts it again on the same
        /// database.
        /// </summary>
        public void StartRecorder()
        {
            if (_recorder != null)
            {
                StopRecorder();
                lock (_log)
                {
                    _log.GetStringBuilder().Clear();
                }
            }
            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "BelveNo.Recorder.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["VirtualTunerFolder"] = Path.Combine(Folder, "LinkTuners");
            startInfo.EnvironmentVariables["SambaConfigurationFile"] = Path.Combine(Folder, "smb.conf");
            startInfo.EnvironmentVariables["CardHostBasePort"] = "49986";
            startInfo.EnvironmentVariables["CardCallbackUrl"] = "net.tcp://localhost:49984/BelveNo.Recorder.CardCallback";
            _logFile = _logFile ?? new StreamWriter(Path.Combine(Folder, "recorder.log")) { AutoFlush = true };
            _recorder = Process.Start(startInfo);
            DataReceivedEventHandler write = (s, e) => { lock (_log) { _log.WriteLine(e.Data); _logFile.WriteLine(e.Data); } };
            _recorder.OutputDataReceived += write;
            _recorder.ErrorDataReceived += write;
            _recorder.BeginOutputReadLine();
            _recorder.BeginErrorReadLine();
            Assert.True(WaitFor("Service started.", 60), this.Log);
        }

        /// <summary>
        /// Card hosts still running when the recorder has ended are ended too, so that they hold no
        /// ports when the recorder starts again.
        /// </summary>
        private void StopRecorder()
        {
            int[] cardHosts = Directory.GetDirectories("/proc").Select(d => ParentOf(d) == _recorder.Id ? Int32.Parse(Path.GetFileName(d)) : 0).Where(id => id != 0).ToArray();
            _recorder.StandardInput.WriteLine();
            if (!_recorder.WaitForExit(20000))
            {
                _recorder.Kill();
            }
            foreach (int id in cardHosts)
            {
                try { Process.GetProcessById(id).Kill(); } catch (Exception) { }
            }
        }

        private static int ParentOf(string procFolder)
        {
            try
            {
                string stat = File.ReadAllText(Path.Combine(procFolder, "stat"));
                return Int32.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public RecorderAdminServiceAgent Agent()
        {
            return new RecorderAdminServiceAgent();
        }

        public void Dispose()
        {
            StopRecorder();
            _core.Stop();
        }
    }

    [CollectionDefinition("link")]
    public class LinkCollection : ICollectionFixture<LinkFixture>
    {
    }
}
