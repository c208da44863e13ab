/*
 * Declares how active card streams are tracked by Guid id: added, removed, looked up, counted,
 * matched to a transport stream program and kept alive. It also hands out free stream numbers.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Graph;
using BelveNo.Recorder.Graph.TransportStream;

namespace BelveNo.Recorder.Card.Components
{
    internal interface IActiveStreamsController
    {
        void Add(ActiveCardStream stream);
        void Remove(Guid streamId);
        ActiveCardStream Get(Guid streamId);
        ActiveCardStream FindAndUpdateTsProgram(TsProgram tsProgram);
        bool Contains(Guid streamId);
        int GetFreeStreamNumber();
        ActiveCardStream GetFirstStream();
        int Count { get; }
        int GetCount(bool ignoreEpgStreams);
        List<ActiveCardStream> AllStreams { get; }
        bool KeepStreamAlive(Guid streamId);
    }
}
