/*
 * Declares a disposable queue of callback items that can be checked for emptiness and dequeued.
 */
using System;

namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    internal interface IItemQueue : IDisposable
    {
        bool IsEmpty { get; }
        SendOrPostCallbackItem Dequeue();
    }
}
