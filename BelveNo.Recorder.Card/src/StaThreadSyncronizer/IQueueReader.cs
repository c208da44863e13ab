/*
 * Declares the disposable reading side of a generic queue: Dequeue, plus ReleaseReader.
 */
using System;

namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    internal interface IQueueReader<T> : IDisposable
    {
        T Dequeue();
        void ReleaseReader();
    }
}
