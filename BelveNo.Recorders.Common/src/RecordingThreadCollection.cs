using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Recorders.Common
{
    /// <summary>
    /// The recording threads still running, one per upcoming program.
    /// </summary>
    public class RecordingThreadCollection<T>
        where T : RecordingThreadBase
    {
        private readonly List<T> _threads = new List<T>();

        /// <summary>
        /// Starts the thread unless its program is already being recorded.
        /// </summary>
        public bool StartNewThread(T thread)
        {
            lock (_threads)
            {
                if (Find(thread.RecordingProgram) != null)
                {
                    return false;
                }
                _threads.Add(thread);
            }
            thread.Start();
            return true;
        }

        public T Find(UpcomingProgram recordingProgram)
        {
            lock (_threads)
            {
                _threads.RemoveAll(t => t.IsFinished);
                return _threads.Find(t => t.RecordingProgram.UpcomingProgramId == recordingProgram.UpcomingProgramId);
            }
        }
    }
}
