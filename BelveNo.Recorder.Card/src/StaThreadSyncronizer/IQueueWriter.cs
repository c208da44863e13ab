/*
 * Declares the disposable writing side of a generic queue, which enqueues items.
 */
using System;

namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    internal interface IQueueWriter<T> : IDisposable
    {
        void Enqueue(T data);
    }
}
