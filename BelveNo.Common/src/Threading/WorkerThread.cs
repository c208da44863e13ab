using System;
using System.Threading;
using BelveNo.Common.Logging;

namespace BelveNo.Common.Threading
{
    /// <summary>
    /// A named background thread that runs Run() until StopThreadEvent is set.
    /// </summary>
    public abstract class WorkerThread
    {
        private readonly string _name;
        private readonly ThreadPriority _priority;
        private readonly ApartmentState _apartmentState;
        private readonly ManualResetEvent _stopThreadEvent = new ManualResetEvent(false);
        private Thread _thread;

        protected WorkerThread(string name)
            : this(name, ThreadPriority.Normal)
        {
        }

        protected WorkerThread(string name, ThreadPriority priority)
            : this(name, priority, ApartmentState.MTA)
        {
        }

        protected WorkerThread(string name, ThreadPriority priority, ApartmentState apartmentState)
        {
            _name = name;
            _priority = priority;
            _apartmentState = apartmentState;
        }

        protected ManualResetEvent StopThreadEvent
        {
            get { return _stopThreadEvent; }
        }

        public virtual void Start()
        {
            _stopThreadEvent.Reset();
            _thread = new Thread(RunLogged) { Name = _name, Priority = _priority, IsBackground = true };
            _thread.SetApartmentState(_apartmentState);
            _thread.Start();
        }

        public virtual void Stop(bool waitForExit)
        {
            _stopThreadEvent.Set();
            if (waitForExit && _thread != null && _thread != Thread.CurrentThread)
            {
                _thread.Join();
            }
        }

        protected abstract void Run();

        /// <summary>
        /// A failing Run ends its thread with the failure logged, not the process.
        /// </summary>
        private void RunLogged()
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                Logger.Error("Thread {0} ended: {1}", _name, ex);
            }
        }
    }
}
