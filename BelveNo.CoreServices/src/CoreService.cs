using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;
using BelveNo.ServiceImplementation;
using BelveNo.StreamingServer.DataContracts;
using BelveNo.StreamingServer.ServiceContracts;
using BelveNo.StreamingServer.ServiceImplementation;

namespace BelveNo.CoreServices
{
    /// <summary>
    /// The guide, log, streaming and scheduler services as one service object. Mono's net.tcp transport gives
    /// each service host a listener of its own, so services can share the port only in one host.
    /// The streaming server runs inside the core: its quit event (set when the last application
    /// unregisters) stops streaming, not the host. Faults carry the exception's message, so that a
    /// caller's log names what stopped a call (such as a hidden string).
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://www.belveno.com", InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CoreService : GuideService, ILogService, IStreamingService, ISchedulerService
    {
        private readonly LogService _logService = new LogService();
        private readonly StreamingService _streamingService;
        private readonly SchedulerService _schedulerService = new SchedulerService();

        public CoreService(ManualResetEvent quitEvent)
        {
            _streamingService = new StreamingService(quitEvent);
        }

        public void LogMessage(string module, LogSeverity logSeverity, string message) { _logService.LogMessage(module, logSeverity, message); }
        public LogEntry[] GetLogEntriesByModule(string module, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached) { return _logService.GetLogEntriesByModule(module, lowerDate, upperDate, maxEntries, out maxEntriesReached); }
        public LogEntry[] GetLogEntriesBySeverity(LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached) { return _logService.GetLogEntriesBySeverity(severity, lowerDate, upperDate, maxEntries, out maxEntriesReached); }
        public LogEntry[] GetLogEntriesByModuleAndSeverity(string module, LogSeverity severity, DateTime lowerDate, DateTime upperDate, int maxEntries, out bool maxEntriesReached) { return _logService.GetLogEntriesByModuleAndSeverity(module, severity, lowerDate, upperDate, maxEntries, out maxEntriesReached); }
        public string[] GetAllModules() { return _logService.GetAllModules(); }
        public void SendTestMail() { _logService.SendTestMail(); }

        public Channel[] GetChannelsInGroup(Guid channelGroupId, bool visibleOnly) { return _schedulerService.GetChannelsInGroup(channelGroupId, visibleOnly); }
        public ChannelGroup[] GetAllChannelGroups(ChannelType channelType, bool visibleOnly) { return _schedulerService.GetAllChannelGroups(channelType, visibleOnly); }
        public Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName) { return _schedulerService.EnsureChannel(channelType, displayName, channelGroupName); }
        public Channel GetChannelById(Guid channelId) { return _schedulerService.GetChannelById(channelId); }
        public void AttachChannelToGuide(Guid channelId, Guid guideChannelId) { _schedulerService.AttachChannelToGuide(channelId, guideChannelId); }

        public int Ping(int requestedApiVersion) { return _streamingService.Ping(requestedApiVersion); }
        public int GetProcessId() { return _streamingService.GetProcessId(); }
        public void RegisterApplication(string applicationName) { _streamingService.RegisterApplication(applicationName); }
        public void UnregisterApplication(string applicationName) { _streamingService.UnregisterApplication(applicationName); }
        public void Quit() { _streamingService.Quit(); }
        public void Start() { _streamingService.Start(); }
        public void Stop() { _streamingService.Stop(); }
        public bool IsReadyForStreaming() { return _streamingService.IsReadyForStreaming(); }
        public string AddStream(string filePath, string rtspUrlSuffix) { return _streamingService.AddStream(filePath, rtspUrlSuffix); }
        public void RemoveStream(string rtspUrl) { _streamingService.RemoveStream(rtspUrl); }
        public IList<ActiveStreamInfo> GetActiveStreams() { return _streamingService.GetActiveStreams(); }
    }
}
