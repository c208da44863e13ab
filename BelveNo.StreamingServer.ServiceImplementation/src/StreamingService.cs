/*
 * Exposes a streaming server's control operations as a single shared service object that many
 * callers can use at once. Client applications register and unregister by name. When the last name
 * is removed, the service logs a reason, stops streaming and signals the quit event it was given.
 * Start, stop, readiness checks and stream management are passed on to LockedSingleton. Adding and
 * removing streams are serialized against each other by a private lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;

using BelveNo.Aspects;
using BelveNo.Common.Logging;
using BelveNo.StreamingServer.DataContracts;
using BelveNo.StreamingServer.ServiceContracts;

namespace BelveNo.StreamingServer.ServiceImplementation
{
    /// <summary>
    /// With one instance and concurrent calls, every caller shares these fields, so the name list
    /// and the stream calls take their own locks.
    /// </summary>
    [ServiceBehavior(Namespace = "http://www.belveno.com", ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.Single)]
    public class StreamingService : IStreamingService
    {
        /// <summary>
        /// Supplied by the host; Quit(string) sets it, and this is the only shutdown signal the
        /// class gives.
        /// </summary>
        private ManualResetEvent _quitEvent;
        /// <summary>
        /// Read once in the constructor, and the Process handle is disposed right after.
        /// </summary>
        private int _processId;
        /// <summary>
        /// Read and changed only under _applicationNamesLock; a name is stored at most once.
        /// </summary>
        private IList<String> _applicationNames = new List<String>();
        private ReaderWriterLockSlim _applicationNamesLock = new System.Threading.ReaderWriterLockSlim();
        /// <summary>
        /// Serializes AddStream and RemoveStream with each other only; the other operations do not
        /// take it.
        /// </summary>
        private object _lock = new object();

        #region ctor

        public StreamingService(ManualResetEvent quitEvent)
        {
            _quitEvent = quitEvent;
            using (Process p = Process.GetCurrentProcess())
            {
                _processId = p.Id;
            }
        }

        #endregion

        #region IStreamingService Members

        [ServiceMethod]
        public int Ping(int requestedApiVersion)
        {
            // Returns the sign of requestedApiVersion minus 1: 0 gives -1, 1 gives 0 and 2 gives
            // 1.
            if (requestedApiVersion < 1)
            {
                return -1;
            }
            else if (requestedApiVersion > 1)
            {
                return 1;
            }
            return 0;
        }
        [ServiceMethod]
        public int GetProcessId()
        {
            return _processId;
        }
        [ServiceMethod]
        public void RegisterApplication(string applicationName)
        {
            _applicationNamesLock.EnterWriteLock();
            try
            {
                // Registering the same name again changes nothing, so a single unregister removes
                // it.
                if (!_applicationNames.Contains(applicationName))
                {
                    _applicationNames.Add(applicationName);
                    Logger.Info(String.Format("Registered first application '{0}'.", applicationName));
                }
            }
            finally
            {
                _applicationNamesLock.ExitWriteLock();
            }
        }
        [ServiceMethod]
        public void UnregisterApplication(string applicationName)
        {
            _applicationNamesLock.EnterWriteLock();
            try
            {
                if (_applicationNames.Contains(applicationName))
                {
                    _applicationNames.Remove(applicationName);
                    Logger.Info(String.Format("Unregistered first application '{0}'.", applicationName));
                }
                // Checked even when the name was not registered, so unregistering any name while
                // the list is empty also quits; Quit runs while the write lock is still held.
                if (_applicationNames.Count == 0)
                {
                    Quit("No clients are using the Streaming Server any longer.");
                }
            }
            finally
            {
                _applicationNamesLock.ExitWriteLock();
            }
        }
        [ServiceMethod]
        public void Quit()
        {
            // The public overload only supplies a fixed reason to the private Quit.
            Quit("Someone wanted to quit the Streaming Server. Allright, will do.");
        }
        [ServiceMethod]
        public void Start()
        {
            Logger.Info("Service (re)started.");
            LockedSingleton.GetInstance().Start();
        }
        [ServiceMethod]
        public void Stop()
        {
            Logger.Info("Service stopped.");
            LockedSingleton.GetInstance().Stop();
        }
        [ServiceMethod]
        public bool IsReadyForStreaming()
        {
            return LockedSingleton.GetInstance().IsReadyForStreaming();
        }
        [ServiceMethod]
        public String AddStream(String filePath, String rtspUrlSuffix)
        {
            lock (_lock)
            {
                String rtspUrl = LockedSingleton.GetInstance().AddFile(filePath, rtspUrlSuffix);
                Logger.Info(String.Format("Added '{0}' with URL {1}", filePath, rtspUrl));
                // The sleep runs while _lock is held, so successive AddStream and RemoveStream
                // calls are spaced at least 100 ms after each add.
                Thread.Sleep(100);
                return rtspUrl;
            }
        }
        [ServiceMethod]
        public void RemoveStream(String rtspUrl)
        {
            lock (_lock)
            {
                Logger.Info(String.Format("Removing URL {0}", rtspUrl));
                LockedSingleton.GetInstance().RemoveFile(rtspUrl);
            }
        }
        [ServiceMethod]
        public IList<ActiveStreamInfo> GetActiveStreams()
        {
            return LockedSingleton.GetInstance().GetActiveStreams();
        }

        #endregion

        private void Quit(String reason)
        {
            Logger.Info(reason);
            // Stopping comes before setting the event, so streaming is stopped before anyone
            // waiting on the event is released.
            Stop();
            _quitEvent.Set();
        }
    }
}
