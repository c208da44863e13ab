/*
 * Holds callback items first-in first-out under the queue's SyncRoot lock, with an auto-reset
 * event that lets Dequeue block until AddItem signals. Dequeue waits, takes one item, and sets the
 * event again if items remain, because each Set wakes only one waiter. Dispose sets the event and
 * clears the queue, so a blocked Dequeue wakes and returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    internal class SyncronizationQueue : IItemQueue
    {
        private Queue<SendOrPostCallbackItem> _queue;
        private object _syncLock = new object();
        /// <summary>
        /// Starts unsignalled, so Dequeue blocks until the first AddItem or Dispose.
        /// </summary>
        private AutoResetEvent _itemsInQueueEvent = new AutoResetEvent(false);

        public SyncronizationQueue()
        {
            _queue = new Queue<SendOrPostCallbackItem>();
        }

        public void AddItem(SendOrPostCallbackItem item)
        {
            lock (((ICollection)_queue).SyncRoot)
            {
                _queue.Enqueue(item);
                _itemsInQueueEvent.Set();
            }
        }

        public void Dispose()
        {
            lock (((ICollection)_queue).SyncRoot)
            {
                _itemsInQueueEvent.Set();
                _queue.Clear();
            }
        }

        public bool IsEmpty
        {
            get
            {
                lock (_syncLock)
                {
                    return _queue.Count == 0;
                }
            }
        }

        public SendOrPostCallbackItem Dequeue()
        {
            // Wait for items to arrive in the queue.
            _itemsInQueueEvent.WaitOne();
            lock (((ICollection)_queue).SyncRoot)
            {
                if (_queue.Count > 0)
                {
                    SendOrPostCallbackItem item = _queue.Dequeue();
                    if (_queue.Count > 0)
                    {
                        // Keep the event signalled while items remain queued.
                        _itemsInQueueEvent.Set();
                    }
                    return item;
                }
                // Reached when the event fired with nothing queued, for example after Dispose
                // cleared the queue.
                return null;
            }
        }
    }
}
