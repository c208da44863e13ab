/*
 * Caches upcoming programs, guide programs and recordings behind a reader-writer lock, loading an
 * empty slot through ScheduleBll or UpcomingRecordingLister with an UpdateSession. The lock is
 * held only to read or swap a reference, never during a load, so two threads may both load and the
 * last store wins. Filters for cancellation, time and already-queued recordings are reapplied to
 * the cached arrays on every call. A cached list holding an ended entry makes the first pass
 * return null, and the caller then invalidates and reloads without that check. Invalidate empties
 * the slots, stamps the time and can notify the recording scheduler thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.Business.WorkerThreads;
using BelveNo.DataContracts;

namespace BelveNo.Business.Cache
{
  public sealed class UpcomingCache : IUpcomingCache
  {
    #region Private type(s)

    /// <summary>
    /// Pairs one schedule's programs with the md5 they were loaded for, so GetUpcomingPrograms can
    /// spot a stale entry by comparing hashes.
    /// </summary>
    private sealed class CachedPrograms
    {
      private string _md5;
      private UpcomingProgram[] _programs;

      public string Md5
      {
        get { return _md5; }
        set { _md5 = value; }
      }

      public UpcomingProgram[] Programs
      {
        get { return _programs; }
        set { _programs = value; }
      }
    }

    #endregion Private type(s)

    #region Private static member(s)

    /// <summary>
    /// Both guide ids are read through .Value, so callers pass only programs whose GuideProgramId
    /// has a value.
    /// </summary>
    private static UpcomingGuideProgram GetGuideProgram(UpcomingProgram program)
    {
      var result = new UpcomingGuideProgram();
      result.GuideProgramId = program.GuideProgramId.Value;
      result.GuideProgramIntId = program.GuideProgramIntId.Value;

      result.ScheduleId = program.ScheduleId;
      result.ScheduleIntId = program.ScheduleIntId;

      result.Priority = program.Priority;
      result.IsPartOfSeries = program.IsPartOfSeries;
      result.IsCancelled = program.IsCancelled;
      result.CancellationReason = program.CancellationReason;
      result.ChannelId = program.Channel.ChannelId;
      result.ChannelIntId = program.Channel.Id;

      return result;
    }

    #endregion Private static member(s)

    /// <summary>
    /// Null means not loaded. It is set only when the lister reports no invalidation, and
    /// Invalidate resets it.
    /// </summary>
    private List<UpcomingRecording> _allUpcomingRecordings;
    /// <summary>
    /// Guards the three dictionaries and _allUpcomingRecordings. It is held only around the field
    /// or dictionary access, never across a database load.
    /// </summary>
    private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

    /// <summary>
    /// Keyed by schedule id. Passing Guid.Empty to Invalidate clears every entry.
    /// </summary>
    private Dictionary<Guid, CachedPrograms> _scheduleUpcomingPrograms = new Dictionary<Guid, CachedPrograms>();

    /// <summary>
    /// Holds the unfiltered lists per schedule type; each read filters them again.
    /// </summary>
    private Dictionary<ScheduleType, UpcomingProgram[]> _allUpcomingPrograms = new Dictionary<ScheduleType, UpcomingProgram[]>();
    private Dictionary<ScheduleType, UpcomingGuideProgram[]> _allUpcomingGuidePrograms = new Dictionary<ScheduleType, UpcomingGuideProgram[]>();

    /// <summary>
    /// Stamped by each invalidation. When a recording starts within two minutes and this stamp is
    /// more than two minutes old, the cached recordings are treated as outdated.
    /// </summary>
    private DateTime _invalidatedUtc = DateTime.UtcNow;

    /// <summary>
    /// Exposed through SyncLock. No method of this class locks on it.
    /// </summary>
    private object _syncLock = new object();

    public UpcomingCache()
    {
    }

    public object SyncLock
    {
      get { return _syncLock; }
    }

    /// <summary>
    /// Static callers reach the instance that IoC resolves for IUpcomingCache, not a particular
    /// object.
    /// </summary>
    internal static void InvalidateCache()
    {
      IoC.Get<IUpcomingCache>().Invalidate();
    }

    public void Invalidate()
    {
      Invalidate(null, false);
    }

    public void Invalidate(bool notifyRecordingSchedulerThread)
    {
      Invalidate(null, notifyRecordingSchedulerThread);
    }

    public void Invalidate(Guid scheduleId, bool notifyRecordingSchedulerThread)
    {
      Invalidate(new Guid?(scheduleId), notifyRecordingSchedulerThread);
    }

    /// <summary>
    /// With a null scheduleId the per-schedule entries are kept, Guid.Empty clears them all, and
    /// any other id drops only that entry. The per-type slots and the recordings are cleared in
    /// every case.
    /// </summary>
    private void Invalidate(Guid? scheduleId, bool notifyRecordingSchedulerThread)
    {
      _lock.EnterWriteLock();
      try
      {
        if (scheduleId.HasValue)
        {
          if (scheduleId.Value == Guid.Empty)
          {
            _scheduleUpcomingPrograms.Clear();
          }
          else if (_scheduleUpcomingPrograms.ContainsKey(scheduleId.Value))
          {
            _scheduleUpcomingPrograms.Remove(scheduleId.Value);
          }
        }
        _allUpcomingPrograms.Clear();
        _allUpcomingGuidePrograms.Clear();
        _allUpcomingRecordings = null;
        _invalidatedUtc = DateTime.UtcNow;
      }
      finally
      {
        _lock.ExitWriteLock();
      }
      // The scheduler is told only after the write lock is released, so the notification doesn't
      // run while readers are blocked.
      if (notifyRecordingSchedulerThread)
      {
        RecordingSchedulerThread.ScheduleHasChanged();
      }
    }

    /// <summary>
    /// Serves the cached list only when the stored md5 equals the one passed in; otherwise it calls
    /// getPrograms and replaces the entry. For example, if the entry was stored with hash A and the
    /// caller passes hash B, getPrograms runs and the entry becomes (B, new list).
    /// </summary>
    public UpcomingProgram[] GetUpcomingPrograms(Guid scheduleId, string md5, Func<UpcomingProgram[]> getPrograms)
    {
      bool found = false;
      _lock.EnterReadLock();
      CachedPrograms cachedUpcomingPrograms;
      try
      {
        // cachedUpcomingPrograms is used later only when found is true, which means TryGetValue
        // succeeded.
        found = _scheduleUpcomingPrograms.TryGetValue(scheduleId, out cachedUpcomingPrograms) && cachedUpcomingPrograms.Md5 == md5;
      }
      finally
      {
        _lock.ExitReadLock();
      }

      UpcomingProgram[] programs;
      if (found)
      {
        programs = cachedUpcomingPrograms.Programs;
      }
      else
      {
        // Runs without the lock so a slow loader doesn't block readers; concurrent misses may each
        // call it.
        programs = getPrograms();

        _lock.EnterWriteLock();
        try
        {
          _scheduleUpcomingPrograms[scheduleId] = new CachedPrograms
          {
            Md5 = md5,
            Programs = programs
          };
        }
        finally
        {
          _lock.ExitWriteLock();
        }
      }

      return programs;
    }

    public UpcomingProgram[] GetAllUpcomingPrograms(ScheduleType type, bool includeCancelled, bool cancelAlreadyQueuedRecordings)
    {
      return GetAllUpcomingPrograms(null, type, null, includeCancelled, cancelAlreadyQueuedRecordings);
    }

    /// <summary>
    /// Drops programs that start after untilDateTime; cancelAlreadyQueuedRecordings is always false
    /// here.
    /// </summary>
    public UpcomingProgram[] GetAllUpcomingProgramsUntil(ScheduleType type, DateTime untilDateTime, bool includeCancelled)
    {
      return GetAllUpcomingPrograms(null, type, new DateTime?(untilDateTime), includeCancelled, false);
    }

    public UpcomingProgram[] GetAllUpcomingPrograms(ISessionContext context, ScheduleType type, bool includeCancelled, bool cancelAlreadyQueuedRecordings)
    {
      return GetAllUpcomingPrograms(context, type, null, includeCancelled, cancelAlreadyQueuedRecordings);
    }

    /// <summary>
    /// The first pass returns null if any cached program has already ended. The cache is then
    /// invalidated and the second pass reloads with that check off, so the retry can't return null
    /// again.
    /// </summary>
    private UpcomingProgram[] GetAllUpcomingPrograms(ISessionContext context, ScheduleType type, DateTime? untilDateTime, bool includeCancelled, bool cancelAlreadyQueuedRecordings)
    {
      var result = GetAllUpcomingPrograms(context, type, untilDateTime, includeCancelled, cancelAlreadyQueuedRecordings, true);
      if (result == null)
      {
        Invalidate(false);
        result = GetAllUpcomingPrograms(context, type, untilDateTime, includeCancelled, cancelAlreadyQueuedRecordings, false);
      }
      return result;
    }

    private UpcomingProgram[] GetAllUpcomingPrograms(ISessionContext context, ScheduleType type, DateTime? untilDateTime, bool includeCancelled, bool cancelAlreadyQueuedRecordings, bool throwOnNotFound)
    {
      UpcomingProgram[] programs = null;
      _lock.EnterReadLock();
      try
      {
        if (_allUpcomingPrograms.ContainsKey(type))
        {
          programs = _allUpcomingPrograms[type];
        }
      }
      finally
      {
        _lock.ExitReadLock();
      }

      if (programs == null)
      {
        UpdateSession session = null;
        if (context == null)
        {
          session = new UpdateSession(false);
          context = session;
        }
        // When a context is supplied, session stays null, and using on null disposes nothing, so
        // the caller's context stays open; only a session created here is disposed.
        using (session)
        {
          programs = new ScheduleBll(context).GetAllUpcomingPrograms(type).ToArray();
        }

        _lock.EnterWriteLock();
        try
        {
          _allUpcomingPrograms[type] = programs;
        }
        finally
        {
          _lock.ExitWriteLock();
        }
      }

      return GetAllUpcomingPrograms(type, programs, untilDateTime, includeCancelled, cancelAlreadyQueuedRecordings, throwOnNotFound);
    }

    /// <summary>
    /// Filters in this order: staleness (returns null), cancellation, untilDateTime, recordings
    /// already queued, and for the recording type the already-queued duplicate rule.
    /// </summary>
    private UpcomingProgram[] GetAllUpcomingPrograms(ScheduleType type, UpcomingProgram[] programs, DateTime? untilDateTime,
                                                     bool includeCancelled, bool cancelAlreadyQueuedRecordings, bool throwOnNotFound)
    {
      var alreadyQueued = new HashSet<Guid>();
      // For non-recording types, programs that already have a recording with a card/channel
      // allocation are hidden so they aren't listed twice.
      if (type != ScheduleType.Recording)
      {
        // Get the already queued recordings and exclude their programs from the list.
        foreach (var upcomingRecording in GetAllUpcomingRecordings(UpcomingRecordingsFilter.Recordings, true))
        {
          if (upcomingRecording.CardChannelAllocation != null)
          {
            if (!alreadyQueued.Contains(upcomingRecording.Program.UpcomingProgramId))
            {
              alreadyQueued.Add(upcomingRecording.Program.UpcomingProgramId);
            }
          }
        }
      }

      var result = new List<UpcomingProgram>();
      foreach (var program in programs)
      {
        // A single ended program rejects the whole cached array, not just that entry.
        if (throwOnNotFound && program.ActualStopTimeUtc < DateTime.UtcNow)
        {
          // The cached programs are outdated.
          return null;
        }
        if (!includeCancelled && program.IsCancelled)
        {
          continue;
        }
        if (untilDateTime.HasValue && program.StartTime > untilDateTime.Value)
        {
          continue;
        }
        if (alreadyQueued.Contains(program.UpcomingProgramId))
        {
          // Already queued as a recording.
          continue;
        }
        // A recording program whose AlreadyQueuedProgramId points to a different program is
        // skipped. One whose AlreadyQueuedProgramId equals its own id is kept.
        if (cancelAlreadyQueuedRecordings && type == ScheduleType.Recording)
        {
          if (program.AlreadyQueuedProgramId.HasValue
           && program.AlreadyQueuedProgramId.Value != program.UpcomingProgramId)
          {
            continue;
          }
        }
        result.Add(program);
      }
      return result.ToArray();
    }

    /// <summary>
    /// The guide projection is cached per type before filtering. The recording type is built from
    /// all upcoming recordings, active ones included. Other types are built from
    /// GetAllUpcomingPrograms with cancelled programs included and queued recordings already
    /// removed.
    /// </summary>
    public UpcomingGuideProgram[] GetUpcomingGuidePrograms(ScheduleType type, bool includeCancelled)
    {
      UpcomingGuideProgram[] programs = null;
      _lock.EnterReadLock();
      try
      {
        if (_allUpcomingGuidePrograms.ContainsKey(type))
        {
          programs = _allUpcomingGuidePrograms[type];
        }
      }
      finally
      {
        _lock.ExitReadLock();
      }

      if (programs == null)
      {
        var guidePrograms = new List<UpcomingGuideProgram>();
        if (type == ScheduleType.Recording)
        {
          foreach (var manual in GetAllUpcomingRecordings(UpcomingRecordingsFilter.All, true))
          {
            if (manual.Program.GuideProgramId.HasValue)
            {
              guidePrograms.Add(GetGuideProgram(manual.Program));
            }
          }
        }
        else
        {
          foreach (var program in GetAllUpcomingPrograms(type, true, true))
          {
            if (program.GuideProgramId.HasValue)
            {
              guidePrograms.Add(GetGuideProgram(program));
            }
          }
        }
        programs = guidePrograms.ToArray();

        _lock.EnterWriteLock();
        try
        {
          _allUpcomingGuidePrograms[type] = programs;
        }
        finally
        {
          _lock.ExitWriteLock();
        }
      }

      var alreadyQueued = new HashSet<Guid>();
      // For other types, a recursive call fetches the recording-type guide programs, cancelled
      // ones included. That call passes Recording, so it does not recurse again.
      if (type != ScheduleType.Recording)
      {
        // Get the recordings. Exclude any program that's already there.
        foreach (var manual in GetUpcomingGuidePrograms(ScheduleType.Recording, true))
        {
          // Entries on both sides are compared by the same GetUniqueUpcomingProgramId value.
          var guid = manual.GetUniqueUpcomingProgramId();
          if (!alreadyQueued.Contains(guid))
          {
            alreadyQueued.Add(guid);
          }
        }
      }

      var result = new List<UpcomingGuideProgram>();
      foreach (var guidePrograms in programs)
      {
        if (!includeCancelled && guidePrograms.IsCancelled)
        {
          continue;
        }
        if (alreadyQueued.Contains(guidePrograms.GetUniqueUpcomingProgramId()))
        {
          // Already queued as a recording.
          continue;
        }
        result.Add(guidePrograms);
      }
      return result.ToArray();
    }

    /// <summary>
    /// Uses the same two-pass pattern as GetAllUpcomingPrograms: null from the first pass means
    /// stale data, so the cache is invalidated and reloaded with the end-time check off.
    /// </summary>
    public UpcomingRecording[] GetAllUpcomingRecordings(UpcomingRecordingsFilter filter, bool includeActive)
    {
      var result = GetAllUpcomingRecordings(filter, includeActive, true);
      if (result == null)
      {
        Invalidate(false);
        result = GetAllUpcomingRecordings(filter, includeActive, false);
      }
      return result;
    }

    /// <summary>
    /// Returns the first recording in list order that has a card/channel allocation, or null when
    /// none has one.
    /// </summary>
    public UpcomingRecording GetNextUpcomingRecording(bool includeActive)
    {
      var allUpcomingRecordings = GetAllUpcomingRecordings(UpcomingRecordingsFilter.Recordings, includeActive);
      if (allUpcomingRecordings.Length > 0)
      {
        foreach (var upcomingRecording in allUpcomingRecordings)
        {
          if (upcomingRecording.CardChannelAllocation != null)
          {
            return upcomingRecording;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// A freshly loaded list is returned in every case but cached only when the lister reports it
    /// wasn't invalidated.
    /// </summary>
    private UpcomingRecording[] GetAllUpcomingRecordings(UpcomingRecordingsFilter filter, bool includeActive, bool throwOnNotFound)
    {
      List<UpcomingRecording> upcomingRecordings = null;
      _lock.EnterReadLock();
      try
      {
        upcomingRecordings = _allUpcomingRecordings;
      }
      finally
      {
        _lock.ExitReadLock();
      }

      if (upcomingRecordings == null)
      {
        bool invalidated = false;
        using (var session = new UpdateSession(false))
        {
          upcomingRecordings = new UpcomingRecordingLister(session).GetUpcomingRecordings(out invalidated);
        }
        if (!invalidated)
        {
          _lock.EnterWriteLock();
          try
          {
            _allUpcomingRecordings = upcomingRecordings;
          }
          finally
          {
            _lock.ExitWriteLock();
          }
        }
      }

      return GetAllUpcomingRecordings(upcomingRecordings, filter, includeActive, throwOnNotFound);
    }

    /// <summary>
    /// cancelActive receives throwOnNotFound and gates only the ended-recording check. The
    /// about-to-start check always runs, but it can't fire on the retry because Invalidate has just
    /// reset _invalidatedUtc. Example: invalidated at 10:00, now 10:03, a recording starts at
    /// 10:04, so the method returns null and the caller reloads.
    /// </summary>
    private UpcomingRecording[] GetAllUpcomingRecordings(List<UpcomingRecording> localList, UpcomingRecordingsFilter filter, bool includeActive, bool cancelActive)
    {
      // When includeActive is true the active list is empty, so AddActive drops nothing. Otherwise
      // recordings already running on a tuner are left out.
      var activeRecordings = includeActive ? new ActiveRecording[] { } : RecorderTunerManager.GetAllRecorderTunerActiveRecordings();
      var result = new List<UpcomingRecording>();

      foreach (var manual in localList)
      {
        if (cancelActive && manual.ActualStopTimeUtc < DateTime.UtcNow)
        {
          return null;
        }
        if (manual.ActualStartTimeUtc > DateTime.UtcNow && manual.ActualStartTimeUtc < DateTime.UtcNow.AddMinutes(2)
          && _invalidatedUtc < DateTime.UtcNow.AddMinutes(-2))
        {
          // About to start while the cache is older than two minutes. Just reload everything.
          return null;
        }
        if (manual.Program.IsCancelled)
        {
          // User-cancelled entries skip AddActive and are added directly. System-cancelled entries
          // (already queued or previously recorded) go through AddActive. Cancelled entries with
          // any other reason are not returned.
          if (manual.Program.CancellationReason == UpcomingCancellationReason.Manual
            && (filter & UpcomingRecordingsFilter.CancelledByUser) != 0)
          {
            result.Add(manual);
          }
          else if ((manual.Program.CancellationReason == UpcomingCancellationReason.AlreadyQueued
                    || manual.Program.CancellationReason == UpcomingCancellationReason.PreviouslyRecorded)
            && (filter & UpcomingRecordingsFilter.CancelledBySystem) != 0)
          {
            AddActive(result, activeRecordings, manual);
          }
        }
        else
        {
          if ((filter & UpcomingRecordingsFilter.Recordings) != 0)
          {
            AddActive(result, activeRecordings, manual);
          }
        }
      }

      return result.ToArray();
    }

    /// <summary>
    /// Adds the recording unless an active recording has the same upcoming program id.
    /// </summary>
    private void AddActive(List<UpcomingRecording> upcomingRecordings, ActiveRecording[] activeRecordings, UpcomingRecording upcomingRecording)
    {
      foreach (var activeRecording in activeRecordings)
      {
        if (activeRecording.Program.UpcomingProgramId == upcomingRecording.Program.UpcomingProgramId)
        {
          // It's already active.
          return;
        }
      }
      upcomingRecordings.Add(upcomingRecording);
    }

    public UpcomingRecording[] GetUpcomingRecordings(Guid scheduleId, bool includeCancelled)
    {
      var result = new List<UpcomingRecording>();

      // Cancelled entries are included only when includeCancelled is set.
      var allUpcomingRecordings = GetAllUpcomingRecordings(UpcomingRecordingsFilter.All, true);
      foreach (var upcomingRecording in allUpcomingRecordings)
      {
        // Keeps only entries whose ScheduleId matches, taken from the full list with active
        // recordings included.
        if (upcomingRecording.Program.ScheduleId == scheduleId
          && (includeCancelled || !upcomingRecording.Program.IsCancelled))
        {
          result.Add(upcomingRecording);
        }
      }

      return result.ToArray();
    }
  }
}
