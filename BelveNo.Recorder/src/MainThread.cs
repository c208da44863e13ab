/*
 * Runs the recorder as a worker thread: Run initializes everything, blocks until the stop event is
 * signalled, then tears everything down. Initialize sets the working directory, builds a Funq
 * container and publishes it to a static IoC holder, registers the stream processor filter, fills
 * in default configuration values, opens two WCF hosts with retries, initializes the cards, opens
 * the recorder host, starts the heartbeat and EPG worker threads and connects to core services.
 * Shutdown undoes these steps in roughly reverse order. The Start and Stop variants set resume and
 * suspend flags before handing off to the base class, and Run reads the resume flag to add a delay
 * after standby.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.ServiceModel;
using System.Security.Permissions;
using System.Net;
using System.Net.Security;

using Funq;
using Container = Funq.Container;
using Microsoft.Win32;

using BelveNo.Common.Logging;
using BelveNo.Common.Threading;
using BelveNo.Recorder.Business;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.RecorderTuner;
using BelveNo.Recorder.Business.WorkerThreads;
using BelveNo.Aspects;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.Security.AccessControl;
using BelveNo.Recorder.Properties;
using System.Xml;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.InternalContracts;
using BelveNo.Recorder.ServiceImplementation;
using System.Threading;
using System.IdentityModel.Selectors;
using System.ServiceModel.Description;
using System.Security.Principal;

namespace BelveNo.Recorder
{
    /// <summary>
    /// Owns the container, the three service hosts and the two worker threads for one start/stop
    /// cycle; Initialize creates each of them and Shutdown sets each back to null.
    /// </summary>
    public class MainThread : WorkerThread
    {
        #region Externals

        // Managed replacement for shell32's SHGetSpecialFolderPath (CSIDL_COMMON_VIDEO only), which Mono lacks; Mono has no common videos folder, so the user's is taken.
        private static bool SHGetSpecialFolderPath(IntPtr hwndOwner,
            [Out] StringBuilder lpszPath, int nFolder, bool fCreate)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonVideos);
            // Appends rather than assigns, so the caller passes a fresh builder. If both folders
            // are empty, the builder stays empty and Initialize creates its folders relative to
            // the executable's directory.
            lpszPath.Append(path.Length > 0 ? path : Environment.GetFolderPath(Environment.SpecialFolder.MyVideos));
            return true;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Used both as the base thread name and in the startup log line.
        /// </summary>
        private const string _threadName = "BELVENO Recorder";
        private const int CSIDL_COMMON_VIDEO = 0x0037;
        private const string _servicesNamespace = "http://www.belveno.com";

        /// <summary>
        /// Created again on every Initialize, so a start after resume builds a fresh container once
        /// Shutdown has disposed the previous one.
        /// </summary>
        Container _container;
        ServiceHost _argusRecorderServiceHost;
        ServiceHost _recorderTunerAdminServiceHost;
        ServiceHost _cardHostCallbackServiceHost;
        HeartbeatThread _heartbeatThread;
        DvbEpgThread _dvbEpgThread;
        /// <summary>
        /// Decides how Run handles a failed start: as a service it relaunches the executable,
        /// otherwise it rethrows the exception.
        /// </summary>
        bool _runningAsService;
        /// <summary>
        /// Set only by StopBeforeStandby and cleared by a plain Stop; exposed through IsSuspending.
        /// </summary>
        bool _systemSuspending;
        /// <summary>
        /// Set by StartAfterResume before the thread starts and read by Run; cleared by a plain
        /// Start and after a successful initialization.
        /// </summary>
        bool _systemResuming;

        #endregion

        #region Ctor

        public MainThread(bool runningAsService)
            : base(_threadName)
        {
            _runningAsService = runningAsService;
        }

        #endregion

        #region Public members

        public bool IsSuspending
        {
            get { return _systemSuspending; }
        }

        /// <summary>
        /// The flag must be set before base.Start, because Run passes it to Initialize to add the
        /// post-resume delay.
        /// </summary>
        public void StartAfterResume()
        {
            _systemResuming = true;
            base.Start();
        }

        /// <summary>
        /// Clears the flag so that a plain start does not wait DelayAfterResumeSeconds, even if an
        /// earlier resume failed before Run could clear it.
        /// </summary>
        public override void Start()
        {
            _systemResuming = false;
            base.Start();
        }

        /// <summary>
        /// Marks the stop as a standby, so callers can tell it apart through IsSuspending while the
        /// thread shuts down.
        /// </summary>
        public void StopBeforeStandby(bool waitForExit)
        {
            _systemSuspending = true;
            base.Stop(waitForExit);
        }

        public override void Stop(bool waitForExit)
        {
            _systemSuspending = false;
            base.Stop(waitForExit);
        }

        #endregion

        #region WorkerThread override

        protected override void Run()
        {
            Logger.Write(String.Format("{0} version {1} main-thread started.", _threadName, "2.2.1"));
            try
            {
                Logger.Write("Starting service.");
                Initialize(_systemResuming);
                // Reached only when Initialize succeeded; CreateSubKey opens or creates the key,
                // and the restart counter is written back as a DWORD 0.
                using (RegistryKey argusKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BELVENO"))
                {
                    argusKey.SetValue("RecorderRestartCounter", 0, RegistryValueKind.DWord);
                }
                if (_systemResuming)
                {
                    _systemResuming = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                EventLogger.WriteEntry(ex);
                // When hosted as a service, a failed start launches a second copy of this
                // executable with /restart, and this thread still goes on to wait and run
                // Shutdown. In console mode the exception leaves Run without calling Shutdown.
                if (_runningAsService)
                {
                    ProcessStartInfo procInfo = new ProcessStartInfo();
                    procInfo.FileName = Process.GetCurrentProcess().MainModule.FileName;
                    procInfo.Arguments = "/restart";
                    procInfo.CreateNoWindow = true;
                    procInfo.UseShellExecute = false;
                    procInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    Process.Start(procInfo);
                }
                else
                {
                    throw;
                }
            }

            // Work till StopThreadEvent gets signalled.
            StopThreadEvent.WaitOne();

            // Any failure during teardown is logged and swallowed, so the end message is still
            // written.
            try
            {
                Shutdown();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                EventLogger.WriteEntry(ex);
            }
            Logger.Write("BELVENO Recorder thread ended.");
        }

        void Initialize(bool systemResuming)
        {
            // Under Mono the process's main module is the runtime, so the exe path comes from the assembly.
            string belveNoRecorderExePath = typeof(MainThread).Assembly.Location;
            // Done first so that relative paths, such as the filter path in
            // RegisterStreamProcessor and any relative video folders, resolve against the
            // executable's directory.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(belveNoRecorderExePath));

            // The tuning data folder under the common application data folder is passed to the
            // business components when they are registered.
            string tuningDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BELVENO\Tuning");

            _container = new Container();
            BusinessComponents.Register(_container, tuningDataFolder);
            // Published to the static holder right after registration, so code reached from the
            // later steps can resolve components; Shutdown clears it before disposing the
            // container.
            BelveNo.Recorder.Business.Common.IoC.Container = _container;

            RegisterStreamProcessor();

            // If either folder setting is empty, both folders are created under the videos folder
            // and passed to the Ensure calls, even when only one setting was missing.
            if (String.IsNullOrEmpty(ConfigurationFacade.GetStringValue("RecordingFolder")) ||
                String.IsNullOrEmpty(ConfigurationFacade.GetStringValue("TimeshiftFolder")))
            {
                // 260 is only the initial capacity; the helper appends to the builder, which grows
                // for longer paths.
                StringBuilder commonVideoSB = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, commonVideoSB, CSIDL_COMMON_VIDEO, false);

                string videoFolder = Path.Combine(commonVideoSB.ToString(), "BELVENO");
                if (!Directory.Exists(videoFolder))
                {
                    Directory.CreateDirectory(videoFolder);
                }
                ConfigurationFacade.EnsureStringValue("RecordingFolder", videoFolder);

                string timeshiftFolder = Path.Combine(commonVideoSB.ToString(), "BELVENO Timeshift");
                if (!Directory.Exists(timeshiftFolder))
                {
                    Directory.CreateDirectory(timeshiftFolder);
                }
                ConfigurationFacade.EnsureStringValue("TimeshiftFolder", timeshiftFolder);
            }

            // Defaults handed to the Ensure calls for core services, EPG grabbing, the resume
            // delay and timeshift files; with these defaults, 4 timeshift files of 750 MB come to
            // 3000 MB.
            ConfigurationFacade.EnsureStringValue("CoreServicesServer", "localhost");
            ConfigurationFacade.EnsureIntValue("CoreServicesPort", 49942);
            ConfigurationFacade.EnsureIntValue("GrabEpgStartHour", 0);
            ConfigurationFacade.EnsureIntValue("GrabEpgDurationHours", 24);
            ConfigurationFacade.EnsureIntValue("GrabEpgDataOnceEveryMinutes", 240);
            ConfigurationFacade.EnsureStringValue("EpgLanguages", String.Empty);
            ConfigurationFacade.EnsureStringValue("EpgCountry", String.Empty);
            ConfigurationFacade.EnsureIntValue("DelayAfterResumeSeconds", 5);
            ConfigurationFacade.EnsureIntValue("TimeshiftFilesCount", 4);
            ConfigurationFacade.EnsureIntValue("TimeshiftFileSizeInMB", 750);
            ConfigurationFacade.EnsureBooleanValue("GrabEpgOnLiveTvAndRecordings", false);
            ConfigurationFacade.EnsureStringValue("DefaultTSTextEncoding", "28605");

            // Example: with the default of 5, a resume sleeps 5000 ms, while a value of 0 or below
            // skips the wait.
            if (systemResuming)
            {
                int delayAfterResumeSeconds = ConfigurationFacade.GetIntValue("DelayAfterResumeSeconds");
                if (delayAfterResumeSeconds > 0)
                {
                    Logger.Write("Waiting for {0} seconds after a system resume...", delayAfterResumeSeconds);
                    Thread.Sleep(1000 * delayAfterResumeSeconds); // A bit of delay after this because drivers may not be initialized (even after stabilization) and services may have been initializing.
                }
            }

            Logger.Write("Starting WCF service hosts.");
            // Allows up to 10 attempts with 250 ms between them, so at most 2.25 s of waiting
            // before the last exception is rethrown. The null checks make a retry reopen only a
            // host that has not opened yet.
            int retryCounter = 0;
            while (true)
            {
                try
                {
                    if (_recorderTunerAdminServiceHost == null)
                    {
                        _recorderTunerAdminServiceHost = OpenNewServiceHost(typeof(RecorderAdminService), typeof(IRecorderAdminService));
                    }
                    if (_cardHostCallbackServiceHost == null)
                    {
                        _cardHostCallbackServiceHost = OpenNamedPipeServiceHost(typeof(CardHostCallbackService), typeof(ICardHostCallbackService), InternalServiceUrl.CardCallback);
                    }
                    break;
                }
                catch
                {
                    retryCounter++;
                    if (retryCounter >= 10)
                    {
                        throw;
                    }
                    Thread.Sleep(250);
                }
            }

            Logger.Write("Initializing all cards.");
            ICardController cardController = _container.Resolve<ICardController>(); // Force initialization of the controller itself and all Cards.
            var cards = cardController.Cards;

            Logger.Write("Starting recorder service host.");
            // Uses the same 10-attempt, 250 ms retry as above; the field is reset to null after a
            // failure, so Shutdown skips that host.
            retryCounter = 0;
            while (true)
            {
                try
                {
                    // The recorder host comes from a factory using the TCP port from Settings, and
                    // it is opened only after the cards are initialized.
                    _argusRecorderServiceHost = RecorderTunerServiceHostFactory.Create(Settings.Default.ServiceTcpPort);
                    _argusRecorderServiceHost.Open();
                    break;
                }
                catch
                {
                    _argusRecorderServiceHost = null;
                    retryCounter++;
                    if (retryCounter >= 10)
                    {
                        throw;
                    }
                    Thread.Sleep(250);
                }
            }

            Logger.Write("Starting worker threads.");

            // Heartbeat thread.
            _heartbeatThread = new HeartbeatThread();
            _heartbeatThread.Start();

            // DVB EPG Grab thread.
            _dvbEpgThread = new DvbEpgThread();
            _dvbEpgThread.Start();

            // Makes 16 attempts as loopCount runs from 15 down to 0, and passes true only on the
            // last one. Each failed attempt waits up to 200 ms on the stop event, so about 3.2 s
            // at most, and startup then reports success whether or not a connection was made.
            for (int loopCount = 15; loopCount >= 0; loopCount--)
            {
                if (RecorderTunerFacade.EnsureConnectedToCoreServices(loopCount == 0))
                {
                    break;
                }
                StopThreadEvent.WaitOne(200);
            }

            Logger.Write("Service started.");
            EventLogger.WriteEntry("BELVENO Recorder service started.", EventLogEntryType.Information);
        }

        void Shutdown()
        {

            Logger.Write("Stopping service.");

            // Worker threads are stopped and joined first, then the cards, then the hosts, roughly
            // the reverse of Initialize; the null checks let Shutdown run after a partial start.
            if (_dvbEpgThread != null)
            {
                _dvbEpgThread.Stop(true);
                _dvbEpgThread = null;
            }

            if (_heartbeatThread != null)
            {
                _heartbeatThread.Stop(true);
                _heartbeatThread = null;
            }

            Logger.Write("Shutting down all cards.");
            _container.Resolve<ICardController>().Shutdown();

            Logger.Write("Stopping services.");

            // Hosts are closed in the reverse of the order they were opened.
            if (_argusRecorderServiceHost != null)
            {
                CloseServiceHost(_argusRecorderServiceHost);
                _argusRecorderServiceHost = null;
            }

            if (_cardHostCallbackServiceHost != null)
            {
                CloseServiceHost(_cardHostCallbackServiceHost);
                _cardHostCallbackServiceHost = null;
            }

            if (_recorderTunerAdminServiceHost != null)
            {
                CloseServiceHost(_recorderTunerAdminServiceHost);
                _recorderTunerAdminServiceHost = null;
            }

            // The static reference is cleared before disposal, so it never points at a disposed
            // container.
            if (_container != null)
            {
                BelveNo.Recorder.Business.Common.IoC.Container = null;
                _container.Dispose();
                _container = null;
            }

            Logger.Write("Service ended.");
            EventLogger.WriteEntry("BELVENO Recorder service stopped.", EventLogEntryType.Information);
        }

        ServiceHost OpenNewServiceHost(Type serviceType, Type interfaceType)
        {
            // The HTTP base URI serves only as the base address; the single endpoint uses the TCP
            // URI. GetBaseAddress appends the service type's name to both.
            ServiceHost serviceHost = new ServiceHost(serviceType, new Uri(GetBaseAddress(Settings.Default.ServiceHttpBaseUri, serviceType)));

            // Every reader quota is raised to Int32.MaxValue, which leaves MaxReceivedMessageSize
            // as the effective size limit.
            XmlDictionaryReaderQuotas xmlDictionaryReaderQuotas = new XmlDictionaryReaderQuotas();
            xmlDictionaryReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxDepth = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxArrayLength = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxBytesPerRead = Int32.MaxValue;

            // Uses no transport or message security, 30-minute send and receive timeouts, and
            // allows 256 × 1048576 = 268,435,456 bytes per message.
            NetTcpBinding tcpBinding = new NetTcpBinding(SecurityMode.None);
            tcpBinding.ReceiveTimeout = new TimeSpan(0, 30, 0);
            tcpBinding.SendTimeout = new TimeSpan(0, 30, 0);
            tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            tcpBinding.Security.Transport.ProtectionLevel = ProtectionLevel.None;
            tcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            tcpBinding.MaxReceivedMessageSize = 256 * 1048576; // 256MB
            tcpBinding.ReaderQuotas = xmlDictionaryReaderQuotas;
            tcpBinding.Namespace = _servicesNamespace;

            AddServiceEndpoint(serviceHost, interfaceType, tcpBinding, GetBaseAddress(Settings.Default.ServiceTcpBaseUri, serviceType));

            serviceHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
            serviceHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new CustomUserPassValidator();

            // The host is opened here, so the caller's retry loop catches open failures as well as
            // construction errors.
            serviceHost.Open();

            return serviceHost;
        }

        void AddServiceEndpoint(ServiceHost host, Type implementedContract, System.ServiceModel.Channels.Binding binding, string address)
        {
            // Known types are applied to the contract before the serializer limit is raised for
            // each operation.
            ServiceEndpoint serviceEndpoint = host.AddServiceEndpoint(implementedContract, binding, address);
            BelveNo.ServiceAgents.KnownTypesOperationBehavior.Apply(serviceEndpoint.Contract);

            DataContractSerializerOperationBehavior dataContractBehavior;
            foreach (OperationDescription opDescription in serviceEndpoint.Contract.Operations)
            {
                // Operations without a DataContractSerializerOperationBehavior keep their default
                // object graph limit.
                dataContractBehavior = opDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
                }
            }
        }

        /// <summary>
        /// Uses the same quotas, timeouts and 256 MB limit as OpenNewServiceHost, but sets no
        /// namespace, no custom validator and no host-name substitution; the endpoint's empty
        /// relative address places it at serviceUrl itself.
        /// </summary>
        static ServiceHost OpenNamedPipeServiceHost(Type serviceType, Type interfaceType, string serviceUrl)
        {
            ServiceHost serviceHost = new ServiceHost(serviceType, new Uri(serviceUrl));

            XmlDictionaryReaderQuotas xmlDictionaryReaderQuotas = new XmlDictionaryReaderQuotas();
            xmlDictionaryReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxDepth = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxArrayLength = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            xmlDictionaryReaderQuotas.MaxBytesPerRead = Int32.MaxValue;

            // Named pipes do not work under Mono: net.tcp on localhost in their place.
            NetTcpBinding namedPipeBinding = new NetTcpBinding(SecurityMode.None);
            namedPipeBinding.ReceiveTimeout = new TimeSpan(0, 30, 0);
            namedPipeBinding.SendTimeout = new TimeSpan(0, 30, 0);
            namedPipeBinding.MaxReceivedMessageSize = 256 * 1048576; // 256MB
            namedPipeBinding.ReaderQuotas = xmlDictionaryReaderQuotas;
            namedPipeBinding.Security.Transport.ProtectionLevel = ProtectionLevel.None;

            serviceHost.AddServiceEndpoint(interfaceType, namedPipeBinding, string.Empty);

            serviceHost.Open();

            return serviceHost;
        }

        string GetBaseAddress(string baseUri, Type serviceType)
        {
            return baseUri.Replace("localhost", Dns.GetHostName()) + serviceType.Name;
        }

        void CloseServiceHost(ServiceHost host)
        {
            // Hosts that are already closed are skipped; the others get 250 ms to close, and an
            // exception from Close passes up through Shutdown to the catch in Run.
            if (host != null && host.State != CommunicationState.Closed)
            {
                host.Close(TimeSpan.FromMilliseconds(250));
            }
        }

        static void RegisterStreamProcessor()
        {
            // Mono has no COM (creating the CLSID aborts the runtime) and no regsvr32; the stream processor stand-in needs no registration.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            // Creating one instance of the COM class serves as the registration test; the object
            // is released at once, and any failure leaves registered false.
            bool registered = false;
            try
            {
                Guid streamAnalyserClassId = new Guid("A109F46A-7A29-4600-8A60-1EB1ED4A26CD");
                Type type = Type.GetTypeFromCLSID(streamAnalyserClassId);
                object obj = Activator.CreateInstance(type);
                registered = true;
                Marshal.ReleaseComObject(obj);
            }
            catch { }

            try
            {
                // regsvr32 runs silently (/s) on the filter's full path, resolved against the
                // current directory set in Initialize, and this call blocks until it exits.
                if (!registered)
                {
                    string streamProcessorPath = @".\BelveNo.StreamProcessor.ax";

                    Logger.Write("Registering stream processor filter.");

                    using (Process regProcess = new Process())
                    {
                        regProcess.StartInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "regsvr32.exe");
                        regProcess.StartInfo.Arguments = "/s \"" + Path.GetFullPath(streamProcessorPath) + "\"";
                        regProcess.StartInfo.UseShellExecute = false;
                        regProcess.StartInfo.CreateNoWindow = true;
                        regProcess.StartInfo.RedirectStandardOutput = true;
                        regProcess.Start();
                        regProcess.WaitForExit();
                        regProcess.Close();
                    }
                }
            }
            catch (Exception regEx)
            {
                // Failures to launch or wait for regsvr32 are logged and swallowed, so startup
                // continues without the filter registered.
                Logger.Error("Failed to register filter: " + regEx.Message);
            }
        }

        #endregion

    }
}
