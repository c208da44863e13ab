using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.Graph.TransportStream
{
    /// <summary>
    /// Base of the processors the TsParser passes every packet to. PID filter calls go to the
    /// parser the processor is attached to; ProcessingStarted is raised once until cleared.
    /// </summary>
    public abstract class TsProcessor : IDisposable
    {
        private Dictionary<int, TsSection> _sections = new Dictionary<int, TsSection>();
        private bool _processingStartedSent;

        public TsParser TsParser { get; set; }

        public event EventHandler ProcessingStarted;

        internal virtual void OnBeforeAdded()
        {
        }

        internal virtual void OnAfterRemoved()
        {
        }

        internal abstract unsafe void ProcessPacket(byte* packet);

        public virtual void OnPmtReceived(TsProgram tsProgram)
        {
        }

        public virtual void OnPmtChanged(TsProgram tsProgram)
        {
        }

        public virtual void Reset()
        {
            _sections.Clear();
        }

        protected virtual void ProcessCompleteSection(TsSection section)
        {
        }

        protected unsafe void ProcessSectionPacket(byte* packet, int pid)
        {
            TsSection section;
            if (!_sections.TryGetValue(pid, out section))
            {
                section = new TsSection(pid);
                _sections.Add(pid, section);
            }
            section.ProcessPacket(packet, ProcessCompleteSection);
        }

        protected void AddPidsToFilter(IEnumerable<int> pids)
        {
            if (TsParser != null)
            {
                TsParser.AddPidsToFilter(pids);
            }
        }

        protected void RemovePidsFromFilter(IEnumerable<int> pids)
        {
            if (TsParser != null)
            {
                TsParser.RemovePidsFromFilter(pids);
            }
        }

        protected void DisablePidFilter()
        {
            if (TsParser != null)
            {
                TsParser.DisablePidFilter();
            }
        }

        protected void EnablePidFilter()
        {
            if (TsParser != null)
            {
                TsParser.EnablePidFilter();
            }
        }

        protected void EnsureProcessingStartedSent()
        {
            if (!_processingStartedSent)
            {
                _processingStartedSent = true;
                if (ProcessingStarted != null)
                {
                    ProcessingStarted(this, EventArgs.Empty);
                }
            }
        }

        protected void ClearProcessingStartedSent()
        {
            _processingStartedSent = false;
        }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }
    }
}
