using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using BelveNo.Business.ServiceAgents;
using BelveNo.BusinessEntities;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using Channel = BelveNo.DataContracts.Channel;

namespace BelveNo.Business.Control.RecorderTuners
{
  /// <summary>
  /// Connects to the recorder tuners of the active plugin services and keeps the recordings they
  /// run.
  /// </summary>
  public static class RecorderTunerManager
  {
    private static readonly object _lock = new object();
    private static readonly Dictionary<Guid, RecorderTuner> _recorderTuners = new Dictionary<Guid, RecorderTuner>();
    private static readonly Dictionary<Guid, ActiveRecording> _activeRecordings = new Dictionary<Guid, ActiveRecording>();

    /// <summary>
    /// The port of the core's services, passed to the recorder tuners so that they can call back.
    /// </summary>
    public static int TcpPort { get; set; }

    public static bool LastRefreshHadErrors { get; private set; }

    public static bool Refresh()
    {
      return Refresh(false);
    }

    /// <summary>
    /// Connects to the plugin services not yet connected, or to all of them when forced.
    /// </summary>
    /// <returns>True when all of them answered.</returns>
    public static bool Refresh(bool forceFullRefresh)
    {
      List<PluginService> pluginServices;
      using (var session = new UpdateSession(false))
      {
        pluginServices = new PluginServiceLister(session).GetAllPluginServices(true);
      }
      bool hadErrors = false;
      lock (_lock)
      {
        if (forceFullRefresh)
        {
          Clear();
        }
        foreach (PluginService pluginService in pluginServices)
        {
          if (!_recorderTuners.ContainsKey(pluginService.PluginServiceId))
          {
            try
            {
              Connect(pluginService);
            }
            catch (Exception ex)
            {
              Logger.Error("Recorder tuner '{0}' at {1} did not answer: {2}", pluginService.Name, pluginService.ServiceUrl, ex.Message);
              hadErrors = true;
            }
          }
        }
        LastRefreshHadErrors = hadErrors;
      }
      return !hadErrors;
    }

    public static void Clear()
    {
      lock (_lock)
      {
        foreach (RecorderTuner recorderTuner in _recorderTuners.Values)
        {
          recorderTuner.ServiceAgent.Dispose();
        }
        _recorderTuners.Clear();
      }
    }

    /// <summary>
    /// Throws when the plugin service's recorder tuner does not answer.
    /// </summary>
    public static void PingPluginService(PluginService pluginService)
    {
      using (var agent = new RecorderTunerServiceAgent(pluginService.ServiceUrl))
      {
        agent.Ping();
      }
    }

    public static void RegisterRecorderTuner(Guid recorderTunerId, string name, string version)
    {
      RecorderTuner recorderTuner = GetRecorderTuner(recorderTunerId);
      if (recorderTuner != null)
      {
        recorderTuner.Name = name;
        recorderTuner.Version = version;
      }
    }

    public static RecorderTuner GetRecorderTuner(Guid recorderTunerId)
    {
      lock (_lock)
      {
        RecorderTuner recorderTuner;
        _recorderTuners.TryGetValue(recorderTunerId, out recorderTuner);
        return recorderTuner;
      }
    }

    public static List<RecorderTuner> GetRecorderTuners()
    {
      lock (_lock)
      {
        return _recorderTuners.Values.ToList();
      }
    }

    /// <summary>
    /// The first allocation a recorder tuner gives for the channel, or null.
    /// </summary>
    public static CardChannelAllocation AllocateCard(Channel channel, CardChannelAllocation[] alreadyAllocated)
    {
      foreach (RecorderTuner recorderTuner in GetRecorderTuners())
      {
        string cardId = recorderTuner.ServiceAgent.AllocateCard(channel, alreadyAllocated, false);
        if (cardId != null)
        {
          return new CardChannelAllocation()
          {
            RecorderTunerId = recorderTuner.Id,
            CardId = cardId,
            ChannelId = channel.ChannelId,
            ChannelName = channel.DisplayName,
            ChannelType = channel.ChannelType
          };
        }
      }
      return null;
    }

    public static void EnsureRecordingIsActive(Guid recordingId, int id, UpcomingProgram recordingProgram, DateTime recordingStartTimeUtc, string recordingFileName)
    {
      UpcomingRecording upcomingRecording = IoC.Get<IUpcomingCache>().GetAllUpcomingRecordings(UpcomingRecordingsFilter.All, true)
        .FirstOrDefault(r => r.Program.UpcomingProgramId == recordingProgram.UpcomingProgramId);
      lock (_lock)
      {
        _activeRecordings[recordingId] = new ActiveRecording()
        {
          RecordingId = recordingId,
          Program = recordingProgram,
          CardChannelAllocation = upcomingRecording == null ? null : upcomingRecording.CardChannelAllocation
        };
      }
    }

    public static void EndRecording(UpcomingProgram recordingProgram)
    {
      RemoveActiveRecordings(r => r.Program.UpcomingProgramId == recordingProgram.UpcomingProgramId);
    }

    public static void EndRecording(UpcomingRecording upcomingRecording)
    {
      EndRecording(upcomingRecording.Program);
    }

    public static void EndRecording(string recordingFileName)
    {
      Guid recordingId;
      using (var session = new UpdateSession(false))
      {
        var recording = new RecordingFinder(session).FindRecording(recordingFileName);
        if (recording == null)
        {
          return;
        }
        recordingId = recording.RecordingId;
      }
      RemoveActiveRecordings(r => r.RecordingId == recordingId);
    }

    public static ActiveRecording[] GetActiveRecordings()
    {
      lock (_lock)
      {
        return _activeRecordings.Values.ToArray();
      }
    }

    public static ActiveRecording[] GetAllRecorderTunerActiveRecordings()
    {
      return GetActiveRecordings();
    }

    public static ActiveRecording[] GetLocalActiveRecordings()
    {
      return GetActiveRecordings();
    }

    public static bool IsRecordingPendingOrActive(Guid upcomingProgramId)
    {
      lock (_lock)
      {
        return _activeRecordings.Values.Any(r => r.Program.UpcomingProgramId == upcomingProgramId);
      }
    }

    private static void Connect(PluginService pluginService)
    {
      var agent = new RecorderTunerServiceAgent(pluginService.ServiceUrl);
      try
      {
        agent.Ping();
        agent.Initialize(pluginService.PluginServiceId, Environment.MachineName, TcpPort);
      }
      catch
      {
        agent.Dispose();
        throw;
      }
      _recorderTuners[pluginService.PluginServiceId] = new RecorderTuner() { Id = pluginService.PluginServiceId, Name = pluginService.Name, ServiceAgent = agent };
    }

    private static void RemoveActiveRecordings(Func<ActiveRecording, bool> match)
    {
      lock (_lock)
      {
        foreach (Guid key in _activeRecordings.Where(r => match(r.Value)).Select(r => r.Key).ToList())
        {
          _activeRecordings.Remove(key);
        }
      }
    }
  }
}
