// Stand-in for the DirectShow filter graph as DirectShowLib exposes it (not served by any registry):
// the graph, capture graph builder and filter interfaces the BDA graphs call, with filters that
// pass transport-stream packets from the virtual tuner downstream.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DirectShowLib
{
    public interface IBaseFilter
    {
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter filter, string name);
        int RemoveFilter(IBaseFilter filter);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int Stop();
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder graph);
        int RenderStream(DsGuid category, DsGuid type, object source, IBaseFilter compressor, IBaseFilter renderer);
    }

    public class DsGuid
    {
    }

    public enum FilterState
    {
        Stopped,
        Paused,
        Running
    }

    /// <summary>A filter of the stand-in graph: knows the filter it feeds and the graph's state.</summary>
    public abstract class GraphFilter : IBaseFilter
    {
        internal GraphFilter Downstream { get; set; }

        internal FilterState State { get; set; }

        internal virtual bool CanConnectTo(GraphFilter downstream)
        {
            return true;
        }

        internal virtual void SetState(FilterState state)
        {
            this.State = state;
        }

        internal virtual void Deliver(IntPtr data, int packetCount)
        {
        }

        internal virtual void Reset()
        {
        }
    }

    public class FilterGraph : IFilterGraph2, IMediaControl
    {
        private readonly List<GraphFilter> _filters = new List<GraphFilter>();

        public int AddFilter(IBaseFilter filter, string name)
        {
            _filters.Add((GraphFilter)filter);
            return 0;
        }

        public int RemoveFilter(IBaseFilter filter)
        {
            ((GraphFilter)filter).SetState(FilterState.Stopped);
            _filters.Remove((GraphFilter)filter);
            return 0;
        }

        public int Run() { return SetState(FilterState.Running); }

        public int Pause() { return SetState(FilterState.Paused); }

        public int Stop() { return SetState(FilterState.Stopped); }

        private int SetState(FilterState state)
        {
            foreach (GraphFilter filter in _filters.ToList())
            {
                filter.SetState(state);
            }
            return 0;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private const int VFW_E_CANNOT_CONNECT = unchecked((int)0x80040217);
        private IGraphBuilder _graph;

        public int SetFiltergraph(IGraphBuilder graph)
        {
            _graph = graph;
            return 0;
        }

        public int RenderStream(DsGuid category, DsGuid type, object source, IBaseFilter compressor, IBaseFilter renderer)
        {
            GraphFilter upstream = (GraphFilter)source;
            GraphFilter downstream = (GraphFilter)renderer;
            if (_graph == null || !upstream.CanConnectTo(downstream))
            {
                return VFW_E_CANNOT_CONNECT;
            }
            upstream.Downstream = downstream;
            return 0;
        }
    }
}
