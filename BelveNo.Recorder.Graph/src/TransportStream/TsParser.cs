/*
 * Finds one service inside a raw MPEG transport stream and passes every packet on to a set of
 * pluggable processors. ProcessPacket first runs each packet through the service lookup. PAT
 * packets are reassembled until the entry for the tuned SID gives the PMT PID, which is cached and
 * swapped into the PID filter. PMT packets on that PID are then reassembled into a TsProgram. The
 * first matching PMT raises PmtReceived, and later ones whose streams or CA descriptors differ
 * raise PmtChanged, for processors first and then event subscribers. StartServiceLookup arms the
 * lookup and Reset disarms it, while the PID filter is a reference-counted set that callers can
 * add to, remove from or disable for a while.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph.TransportStream.Processors;

namespace BelveNo.Recorder.Graph.TransportStream
{
  public class TsParser : IDisposable
  {
    public class TsProgramEventArgs : EventArgs
    {
      public TsProgramEventArgs(TsProgram tsProgram)
      {
        TsProgram = tsProgram;
      }

      public TsProgram TsProgram { get; private set; }
    }

    private const int _iso6937CodePage = 20269;  // In .NET this code page is not supported with GetEncoding()

    /// <summary>
    /// Reassembles PAT sections; StartServiceLookup replaces it, so a new lookup never continues a
    /// section begun for an earlier one.
    /// </summary>
    private TsSection _patSection = new TsSection((int)Pid.ProgramAssociation);
    /// <summary>
    /// Reassembly state for the looked-up service's PMT PID; it stays null until that PID is known
    /// from the cache or from the PAT.
    /// </summary>
    private TsSection _pmtSection = null;

    /// <summary>
    /// Guards the lookup fields while StartServiceLookup and Reset run alongside packet processing.
    /// </summary>
    private Object _lookupLock = new Object();
    private ITuning _lookupServiceTuning = null;
    private TsProgram _lookupFoundService = null;
    private PmtPidCacheManager _pmtPidCacheManager = new PmtPidCacheManager();

    private Encoding _defaultTextEncoding;
    private Encoding _iso6937Encoding = new Iso6937Encoding();

    /// <summary>
    /// Maps each PID to the number of callers that requested it, so a PID leaves the filter only
    /// after every requester has removed it.
    /// </summary>
    private Dictionary<int, int> _pidFilter = new Dictionary<int, int>();
    private object _pidFilterLock = new object();
    private int _pidFilterDisabledCounter;

    /// <summary>
    /// Copy-on-write list: writers build a new list under _processorsLock and swap the reference,
    /// so packet processing can enumerate a snapshot without locking.
    /// </summary>
    private List<TsProcessor> _processors = new List<TsProcessor>();
    private Object _processorsLock = new Object();

    public TsParser() : this("28605") { }

    public event EventHandler PidFilterChanged;
    public event EventHandler<TsProgramEventArgs> PmtReceived;
    public event EventHandler<TsProgramEventArgs> PmtChanged;

    public TsParser(string defaultTSTextEncoding)
    {
      // int.Parse throws for a non-numeric string, so the argument must be a code page number.
      var codepage = int.Parse(defaultTSTextEncoding);
      if (codepage == _iso6937CodePage)
      {
        _defaultTextEncoding = _iso6937Encoding;
      }
      else
      {
        _defaultTextEncoding = Encoding.GetEncoding(codepage);
      }

      ResetCurrentTextEncoding();

      _pidFilterDisabledCounter = 0;
      _lookupServiceTuning = null;
      _lookupFoundService = null;
      CurrentEpgPid = 18;
    }

    public void StartServiceLookup(ITuning serviceTuning)
    {
      lock (_lookupLock)
      {
        _pmtSection = null;
        _lookupServiceTuning = serviceTuning;
        _lookupFoundService = null;
      }

      List<int> pidFilter = new List<int>();
      pidFilter.Add((int)Pid.ProgramAssociation);

      // A negative result means no PMT PID is cached for this tuning. With a cached PID, the PMT
      // is filtered and assembled at once, so it can complete before the PAT arrives, which the
      // PAT handler checks for.
      int pmtPid = _pmtPidCacheManager.GetPmtPid(serviceTuning);
      if (pmtPid >= 0)
      {
        LogDebug("Using PMT {0} (0x{0:x4}) from cache for SID {1} (0x{1:x4})", pmtPid, serviceTuning.SID);
        pidFilter.Add(pmtPid);
        _pmtSection = new TsSection(pmtPid);
      }

      AddPidsToFilter(pidFilter);
      _patSection = new TsSection((int)Pid.ProgramAssociation);
    }

    public bool NoSignal { get; private set; }

    public int CurrentEpgPid { get; set; }

    public Encoding CurrentTextEncoding { get; private set; }

    /// <summary>
    /// Raises each PID's count by one. PidFilterChanged fires only when at least one PID was new,
    /// so adding PID 0 twice gives a count of 2 and a single event.
    /// </summary>
    public void AddPidsToFilter(IEnumerable<int> pids)
    {
      bool pidAdded = false;

      lock (_pidFilterLock)
      {
        foreach (int pid in pids)
        {
          if (!_pidFilter.ContainsKey(pid))
          {
            _pidFilter.Add(pid, 0);
            pidAdded = true;
          }
          _pidFilter[pid]++;
        }
      }

      if (pidAdded && PidFilterChanged != null)
      {
        LogPidFilter();
        PidFilterChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Lowers each count and drops a PID when it reaches zero, ignoring unknown PIDs. With PID 0 at
    /// a count of 2, the first removal raises no event and the second removes it and raises
    /// PidFilterChanged.
    /// </summary>
    public void RemovePidsFromFilter(IEnumerable<int> pids)
    {
      bool pidRemoved = false;

      lock (_pidFilterLock)
      {
        foreach (int pid in pids)
        {
          if (_pidFilter.ContainsKey(pid))
          {
            if (--_pidFilter[pid] == 0)
            {
              _pidFilter.Remove(pid);
              pidRemoved = true;
            }
          }
        }
      }

      if (pidRemoved && PidFilterChanged != null)
      {
        LogPidFilter();
        PidFilterChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Calls nest: only the first disable raises PidFilterChanged, and the filter stays off until
    /// every disable has been matched by an EnablePidFilter.
    /// </summary>
    public void DisablePidFilter()
    {
      _pidFilterDisabledCounter++;
      if (_pidFilterDisabledCounter == 1 && PidFilterChanged != null)
      {
        PidFilterChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Calls beyond the number of disables are ignored, so the counter never goes below zero.
    /// </summary>
    public void EnablePidFilter()
    {
      if (_pidFilterDisabledCounter > 0)
      {
        _pidFilterDisabledCounter--;
        if (_pidFilterDisabledCounter == 0 && PidFilterChanged != null)
        {
          PidFilterChanged(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Returns null while the filter is disabled; otherwise it returns a copy of the filtered PIDs
    /// that the caller may keep.
    /// </summary>
    public List<int> GetPidFilter()
    {
      List<int> pidFilter = null;

      if (_pidFilterDisabledCounter == 0)
      {
        lock (_pidFilterLock)
        {
          pidFilter = new List<int>(_pidFilter.Keys);
        }
      }

      return pidFilter;
    }

    private void LogPidFilter()
    {
    }

    /// <summary>
    /// The processor gets its parser reference and OnBeforeAdded before it becomes visible to
    /// ProcessPacket.
    /// </summary>
    public void AddProcessor(TsProcessor processor)
    {
      lock (_processorsLock)
      {
        var processors = new List<TsProcessor>(_processors);

        processor.TsParser = this;
        processor.OnBeforeAdded();

        processors.Add(processor);
        _processors = processors;
      }
    }

    /// <summary>
    /// Removing a processor that is not in the list does nothing except the optional Dispose.
    /// </summary>
    public void RemoveProcessor(TsProcessor processor, bool dispose)
    {
      if (processor != null)
      {
        lock (_processorsLock)
        {
          var processors = new List<TsProcessor>(_processors);
          if (processors.Contains(processor))
          {
            processors.Remove(processor);
            processor.OnAfterRemoved();
            processor.TsParser = null;
            _processors = processors;
          }
        }

        // Disposal happens outside the lock, so a slow Dispose does not hold up other list
        // changes.
        if (dispose)
        {
          processor.Dispose();
        }
      }
    }

    /// <summary>
    /// packet must point at one whole transport packet. Exceptions are swallowed, and a processor
    /// that throws stops the remaining processors for that packet.
    /// </summary>
    public unsafe void ProcessPacket(byte* packet)
    {
      NoSignal = false;

      try
      {
        HandleServiceLookup(packet);

        // Reads the reference once, so a concurrent AddProcessor or RemoveProcessor cannot change
        // the list being enumerated.
        List<TsProcessor> processors = _processors;
        foreach (TsProcessor processor in processors)
        {
          processor.ProcessPacket(packet);
        }
      }
      catch { }
    }

    private unsafe void HandleServiceLookup(byte* packet)
    {
      if (_lookupServiceTuning != null)
      {
        int pid = TsPacket.GetPid(packet);
        if (pid == (int)Pid.ProgramAssociation)
        {
          ProcessPatSectionPacket(packet);
        }
        else if (_pmtSection != null && pid == _pmtSection.Pid)
        {
          // Runs once a PMT section has been assembled; when several PMT sections were packed into
          // one packet, each of them is handled.
          _pmtSection.ProcessPacket(
            packet,
            (sec) =>
            {
              try
              {
                if (sec.SectionDatas != null)
                {
                  foreach (var pmtSectionData in sec.SectionDatas)
                  {
                    HandleServiceLookup(pmtSectionData);
                  }
                }
                else
                {
                  HandleServiceLookup(sec.SectionData);
                }
              }
              catch { }
            }
          );
        }
      }
    }

    /// <summary>
    /// Builds a program for the looked-up SID from one PMT section and ignores sections for other
    /// program numbers. The first match is stored and raises OnPmtReceived. Later matches raise
    /// OnPmtChanged only when their CA descriptors or streams differ element by element, with
    /// streams compared through TsProgramStream.Equals.
    /// </summary>
    private void HandleServiceLookup(byte[] sectionData)
    {
      int pmtPid = _pmtSection.Pid;
      PmtSection pmtSection = new PmtSection(sectionData);
      TsProgram tsProgram = new TsProgram(_lookupServiceTuning.SID, pmtPid, _lookupServiceTuning.TSID);
      if (pmtSection.ProgramNumber == _lookupServiceTuning.SID && tsProgram.ProcessPmtSection(pmtSection))
      {
        LogDebug("Found PMT section for SID {0} (0x{0:x4})", _lookupServiceTuning.SID);
        lock (_lookupLock)
        {
          _pmtSection = null;
        }
        if (_lookupFoundService == null)
        {
          _lookupFoundService = tsProgram;
          OnPmtReceived(tsProgram);
        }
        else if (!Enumerable.SequenceEqual(_lookupFoundService.CaDescriptors, tsProgram.CaDescriptors)
          || !Enumerable.SequenceEqual(_lookupFoundService.Streams, tsProgram.Streams))
        {
          _lookupFoundService = tsProgram;
          OnPmtChanged(tsProgram);
        }
      }

      // Starts a fresh section on the same PID after every PMT section, so later PMT versions keep
      // arriving here and can raise PmtChanged.
      _pmtSection = new TsSection(pmtPid);
    }

    /// <summary>
    /// Disarms the lookup, marks the stream as having no signal and resets every processor; the PID
    /// filter and the processor list are left as they are.
    /// </summary>
    public virtual void Reset()
    {
      lock (_lookupLock)
      {
        _lookupServiceTuning = null;
        _lookupFoundService = null;
        _pmtSection = null;
      }

      this.NoSignal = true;

      List<TsProcessor> processors = _processors;
      foreach (TsProcessor processor in processors)
      {
        processor.Reset();
      }
    }

    /// <summary>
    /// Searches each reassembled PAT for the looked-up SID and acts only on the first matching
    /// entry.
    /// </summary>
    private unsafe void ProcessPatSectionPacket(byte* packet)
    {
      _patSection.ProcessPacket(
        packet,
        (sec) =>
        {
          try
          {
            PatSection patSection = new PatSection(sec.SectionData);

            LogDebug("Found PAT section");
            foreach (PatEntry pe in patSection.PatEntries)
            {
              LogDebug("  PMT {0} (0x{0:x4}) SID {1} (0x{1:x4})", pe.PmtPid, pe.ServiceId);
              if (pe.ServiceId == _lookupServiceTuning.SID)
              {
                if (_pmtSection != null && _pmtSection.Pid == pe.PmtPid && _pmtSection.IsComplete)
                {
                  // Looks like we have already seen out PMT table _before_ the PAT, simply leave the PAT as is.
                  LogDebug("Had already detected PMT {0} (0x{0:x4}), clearing PAT", pe.PmtPid);
                  RemovePidsFromFilter(new List<int>() { (int)Pid.ProgramAssociation });
                  break;
                }
                else
                {
                  LogDebug("Detected PMT {0} (0x{0:x4}) for SID {1} (0x{1:x4})", pe.PmtPid, _lookupServiceTuning.SID);
                  // Remembers the PMT PID for this tuning so that the next StartServiceLookup can
                  // filter it before the PAT arrives.
                  _pmtPidCacheManager.SetPmtPid(_lookupServiceTuning, pe.PmtPid);

                  var removePids = new List<int>() { (int)Pid.ProgramAssociation };
                  // A cached PMT PID that the PAT contradicts is removed from the filter together
                  // with the PAT PID.
                  if (_pmtSection != null && _pmtSection.Pid != pe.PmtPid)
                  {
                    removePids.Add(_pmtSection.Pid);
                  }
                  RemovePidsFromFilter(removePids);

                  // The cached PID was right and its section is already being assembled, so it is
                  // kept rather than restarted.
                  if (_pmtSection != null && _pmtSection.Pid == pe.PmtPid)
                  {
                    break;
                  }
                  else
                  {
                    _pmtSection = new TsSection(pe.PmtPid);
                    AddPidsToFilter(new List<int>() { pe.PmtPid });
                  }
                  break;
                }
              }
            }
          }
          catch { }
        }
      );
    }

    private void OnPmtReceived(TsProgram tsProgram)
    {
      var processors = _processors;
      foreach (var processor in processors)
      {
        processor.OnPmtReceived(tsProgram);
      }
      if (PmtReceived != null)
      {
        PmtReceived(this, new TsProgramEventArgs(tsProgram));
      }
    }

    private void OnPmtChanged(TsProgram tsProgram)
    {
      var processors = _processors;
      foreach (var processor in processors)
      {
        processor.OnPmtChanged(tsProgram);
      }
      if (PmtChanged != null)
      {
        PmtChanged(this, new TsProgramEventArgs(tsProgram));
      }
    }

    ~TsParser()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected bool IsDisposed { get; set; }

    /// <summary>
    /// Processors are disposed only on an explicit Dispose. From the finalizer they are left alone,
    /// because they may already have been finalized.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!IsDisposed)
      {
        if (disposing)
        {
          lock (_processorsLock)
          {
            foreach (var processor in _processors)
            {
              processor.Dispose();
            }
            _processors.Clear();
          }
        }
      }
      IsDisposed = true;
    }

    private void LogDebug(string message, params object[] args)
    {
    }

    /// <summary>
    /// Code page 20269 maps to the ISO 6937 encoding; any other number goes to
    /// Encoding.GetEncoding, which throws for unsupported code pages.
    /// </summary>
    public void SetCurrentTextEncoding(int codepage)
    {
      if (codepage == _iso6937CodePage)
      {
        CurrentTextEncoding = _iso6937Encoding;
      }
      else
      {
        CurrentTextEncoding = Encoding.GetEncoding(codepage);
      }
    }

    public void ResetCurrentTextEncoding()
    {
      this.CurrentTextEncoding = _defaultTextEncoding;
    }

  }
}
