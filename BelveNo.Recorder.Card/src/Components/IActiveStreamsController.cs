/*
 * Defines the active-stream registry: adding, removing and looking up streams by id, matching a
 * stream to a transport-stream program, allocating a free stream number, counting with or without
 * EPG streams, and refreshing keep-alive times.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Graph;

namespace BelveNo.Recorder.Card.Components
{
    interface IActiveStreamsController
    {
        void Add(Graph.ActiveCardStream stream);
        void Remove(Guid streamId);
        Graph.ActiveCardStream Get(Guid streamId);
        Graph.ActiveCardStream FindAndUpdateTsProgram(Graph.TransportStream.TsProgram tsProgram);
        bool Contains(Guid streamId);
        int GetFreeStreamNumber();
        Graph.ActiveCardStream GetFirstStream();
        int Count { get; }
        List<Graph.ActiveCardStream> AllStreams { get; }
        int GetCount(bool ignoreEpgStreams);
        bool KeepStreamAlive(Guid streamId);
    }
}
