using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.Tests
{
    /// <summary>
    /// The recorder as a user starts it (mono BelveNo.Recorder.exe) on a new database, with one
    /// virtual DVB-S tuner and no core; the tests call it through the admin agent.
    /// </summary>
    public sealed class RecorderProcess : IDisposable
    {
        private readonly Process _process;
        private readonly StringWriter _log = new StringWriter();

        public RecorderProcess()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(Path.Combine(folder, "BelveNo.Recorder.db"));
            // No tuner at the start: the cards test adds one.
            this.TunerFolder = Path.Combine(folder, "VirtualTuners");
            if (Directory.Exists(this.TunerFolder))
            {
                Directory.Delete(this.TunerFolder, true);
            }
            Directory.CreateDirectory(this.TunerFolder);
            string tuningFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELVENO", "Tuning");
            Directory.CreateDirectory(tuningFolder);
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "Tuning")))
            {
                File.Copy(file, Path.Combine(tuningFolder, Path.GetFileName(file)), true);
            }

            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "BelveNo.Recorder.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["VirtualTunerFolder"] = this.TunerFolder;
            _process = Process.Start(startInfo);
            _process.OutputDataReceived += (s, e) => { lock (_log) { _log.WriteLine(e.Data); } };
            _process.ErrorDataReceived += (s, e) => { lock (_log) { _log.WriteLine(e.Data); } };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            for (DateTime until = DateTime.Now.AddSeconds(60); !this.Log.Contains("Service started.") && DateTime.Now < until && !_process.HasExited; )
            {
                Thread.Sleep(100);
            }
            ServiceChannelFactories.Initialize(new ServerSettings { ServerName = Dns.GetHostName(), Port = 49844 }, true);
        }

        public string TunerFolder { get; private set; }

        public string Log
        {
            get { lock (_log) { return _log.ToString(); } }
        }

        public RecorderAdminServiceAgent Agent()
        {
            return new RecorderAdminServiceAgent();
        }

        /// <summary>
        /// Asks the recorder to stop as a user would (Enter) and waits for it to end.
        /// </summary>
        public bool Stop()
        {
            _process.StandardInput.WriteLine();
            return _process.WaitForExit(20000);
        }

        public void Dispose()
        {
            if (!_process.HasExited && !Stop())
            {
                _process.Kill();
            }
        }
    }
}
