/*
 * Keeps a registry of active card streams, keyed by stream id and shared across threads. One
 * ReaderWriterLockSlim guards every access. Lookups, counts and snapshots take the read lock.
 * Adding, removing, stamping keep-alive times and updating a stream's program take the write lock,
 * because they change the dictionary or a stored stream. Each lock is released in a finally block,
 * so an exception inside cannot leave it held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BelveNo.Recorder.Card.Components
{
    class ActiveStreamsController : IActiveStreamsController
    {
        /// <summary>
        /// Maps CardStream.CardStreamId to the active stream and is only touched while _lock is
        /// held.
        /// </summary>
        private Dictionary<Guid, BelveNo.Recorder.Graph.ActiveCardStream> _cardStreams = new Dictionary<Guid, Graph.ActiveCardStream>();
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        #region IActiveStreamsController Members

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a stream with the same CardStreamId is
        /// already registered, so one id cannot be added twice.
        /// </summary>
        public void Add(Graph.ActiveCardStream stream)
        {
            _lock.EnterWriteLock();
            try
            {
                _cardStreams.Add(stream.CardStream.CardStreamId, stream);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void Remove(Guid streamId)
        {
            _lock.EnterWriteLock();
            try
            {
                // Removing an id that is not registered does nothing.
                _cardStreams.Remove(streamId);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public Graph.ActiveCardStream Get(Guid streamId)
        {
            _lock.EnterReadLock();
            try
            {
                if (_cardStreams.ContainsKey(streamId))
                {
                    return _cardStreams[streamId];
                }
                return null;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Matches on ServiceId only and updates the first match in dictionary enumeration order.
        /// The stream's own Tuning and Satellite are passed back unchanged, so only the program is
        /// replaced. Returns null when no stream carries that service.
        /// </summary>
        public Graph.ActiveCardStream FindAndUpdateTsProgram(Graph.TransportStream.TsProgram tsProgram)
        {
            _lock.EnterWriteLock();
            try
            {
                var stream = _cardStreams.Values.FirstOrDefault(s => s.TsProgram.ServiceId == tsProgram.ServiceId);
                if (stream != null)
                {
                    stream.SetService(stream.Tuning, stream.Satellite, tsProgram);
                }
                return stream;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public bool Contains(Guid streamId)
        {
            _lock.EnterReadLock();
            try
            {
                return _cardStreams.ContainsKey(streamId);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the lowest positive number that no stream uses, filling gaps: with streams
        /// numbered 1, 2 and 4 the loop stops at 3, and with no streams it returns 1.
        /// </summary>
        public int GetFreeStreamNumber()
        {
            _lock.EnterReadLock();
            try
            {
                var number = 1;
                while (_cardStreams.Values.Any(c => c.CardStream.CardStreamNumber == number))
                {
                    number++;
                }
                return number;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Dictionary enumeration order is not defined, so this returns an arbitrary registered
        /// stream, or null when none is registered.
        /// </summary>
        public Graph.ActiveCardStream GetFirstStream()
        {
            _lock.EnterReadLock();
            try
            {
                if (_cardStreams.Count > 0)
                {
                    return _cardStreams[_cardStreams.Keys.First()];
                }
                return null;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Stamps the stream's keep-alive time in UTC; false means no stream with that id is
        /// registered.
        /// </summary>
        public bool KeepStreamAlive(Guid streamId)
        {
            _lock.EnterWriteLock();
            try
            {
                if (_cardStreams.ContainsKey(streamId))
                {
                    _cardStreams[streamId].LastKeepAliveTime = DateTime.UtcNow;
                    return true;
                }
                return false;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public int GetCount(bool ignoreEpgStreams)
        {
            if (ignoreEpgStreams)
            {
                _lock.EnterReadLock();
                try
                {
                    var count = 0;
                    foreach (var stream in _cardStreams.Values)
                    {
                        if (stream.CardStream.Type != Constants.CardStreamType.Epg)
                        {
                            count++;
                        }
                    }
                    return count;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            else
            {
                // Count takes the read lock itself, so it is called outside this method's lock.
                // With the default no-recursion policy, entering the read lock again would throw
                // LockRecursionException.
                return Count;
            }
        }

        public int Count
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _cardStreams.Count;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        public List<Graph.ActiveCardStream> AllStreams
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    // Copies the values into a new list so callers can enumerate it without
                    // holding the lock; the list holds the same stream objects.
                    return new List<Graph.ActiveCardStream>(_cardStreams.Values);
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        #endregion
    }
}
