using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib;
using DirectShowLib.BDA;
using DirectShowLib.Utils;
using BelveNo.Common.Logging;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph
{
    /// <summary>
    /// The BDA graph of one card: network provider, the card's tuner and the native
    /// stream-processor filter, which hands the tuner's packets to the callback. The subclasses
    /// give the tuning space and fill its locator for each tune. MDAPI slots decode scrambled
    /// services when the card has MDAPI enabled.
    /// </summary>
    public abstract class BdaGraphBase : IBdaGraph
    {
        private static readonly Guid StreamProcessorClsid = new Guid("A109F46A-7A29-4600-8A60-1EB1ED4A26CD");
        private const int SignalLockTimeoutMilliseconds = 3000;

        private IFilterGraph2 _graph;
        private IBaseFilter _networkProvider;
        private IBaseFilter _tuner;
        private IBaseFilter _streamProcessor;
        private ITuneRequest _tuneRequest;
        private bool _isTuned;
        private List<MdapiSlot> _mdapiSlots = new List<MdapiSlot>();

        protected Card Card { get; private set; }

        protected ITuningSpace TuningSpace { get; private set; }

        protected abstract string TuningSpaceName { get; }

        protected abstract ITuningSpace CreateTuningSpace(string tuningSpaceName);

        protected abstract bool IsCorrectTuningSpace(ITuningSpace tuningSpace);

        protected abstract bool TuneService(Satellite satellite, ITransponder transponder, ITuning tuning);

        public BdaGraphState GraphState { get; private set; }

        public bool PauseGraphWhenIdle { get; private set; }

        public ITuning CurrentServiceTuning { get; private set; }

        public Satellite CurrentSatellite { get; private set; }

        public virtual void Initialize(IStreamProcessorCallback callback, Card card, List<CardSetting> settings, List<BdaDeviceInfo> allDevices)
        {
            Card = card;
            CardSetting pauseSetting = settings.FirstOrDefault(s => s.Name == CardSettingName.PauseGraphWhenIdle);
            PauseGraphWhenIdle = pauseSetting != null && pauseSetting.BooleanValue;

            TuningSpace = CreateTuningSpace(TuningSpaceName);
            if (!IsCorrectTuningSpace(TuningSpace))
            {
                throw new InvalidOperationException("Tuning space " + TuningSpaceName + " does not fit the card");
            }
            Guid networkType;
            TuningSpace.get__NetworkType(out networkType);

            _graph = (IFilterGraph2)new FilterGraph();
            _networkProvider = FilterGraphTools.AddFilterFromClsid(_graph, networkType, "Network Provider");
            ((ITuner)_networkProvider).put_TuningSpace(TuningSpace);
            _tuner = FilterGraphTools.AddFilterByDevicePath(_graph, card.DevicePath, card.Name);
            _streamProcessor = FilterGraphTools.AddFilterFromClsid(_graph, StreamProcessorClsid, "Stream Processor");

            ICaptureGraphBuilder2 builder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
            builder.SetFiltergraph(_graph);
            Marshal.ThrowExceptionForHR(builder.RenderStream(null, null, _networkProvider, null, _tuner));
            Marshal.ThrowExceptionForHR(builder.RenderStream(null, null, _tuner, null, _streamProcessor));
            // The filter's own interface is not declared here; it is reached late bound.
            InvokeStreamProcessor("SetCallback", callback);

            if (card.IsMdapiEnabled)
            {
                for (int index = 0; index < Math.Max(1, card.CamLimit); index++)
                {
                    _mdapiSlots.Add(new MdapiSlot(index, card.CardNumber));
                }
            }
            GraphState = BdaGraphState.Idle;
            Logger.Verbose("Graph built for {0} ({1})", card.Name, card.DevicePath);
        }

        public bool Tune(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            _isTuned = TuneService(satellite, transponder, tuning);
            CurrentSatellite = satellite;
            CurrentServiceTuning = _isTuned ? tuning : null;
            if (_isTuned && GraphState != BdaGraphState.Idle)
            {
                GraphState = BdaGraphState.Tuned;
            }
            return _isTuned;
        }

        protected void SetDvbTuneRequest(ILocator locator, ITuning tuning)
        {
            ITuneRequest tuneRequest;
            TuningSpace.CreateTuneRequest(out tuneRequest);
            IDVBTuneRequest dvbTuneRequest = tuneRequest as IDVBTuneRequest;
            if (dvbTuneRequest != null)
            {
                dvbTuneRequest.put_ONID(tuning != null ? tuning.ONID : -1);
                dvbTuneRequest.put_TSID(tuning != null ? tuning.TSID : -1);
                dvbTuneRequest.put_SID(tuning != null ? tuning.SID : -1);
            }
            tuneRequest.put_Locator(locator);
            _tuneRequest = tuneRequest;
        }

        protected bool SubmitTuneRequest(Satellite satellite, ITransponder transponder, ITuning tuning)
        {
            int hr = ((ITuner)_networkProvider).put_TuneRequest(_tuneRequest);
            if (hr < 0)
            {
                Logger.Error("Tune request failed for {0}: 0x{1:x8}", transponder, hr);
            }
            return hr >= 0;
        }

        public void RunGraph()
        {
            ((IMediaControl)_graph).Run();
            GraphState = _isTuned ? BdaGraphState.Tuned : BdaGraphState.Running;
        }

        public void PauseGraph()
        {
            ((IMediaControl)_graph).Pause();
            GraphState = BdaGraphState.Running;
        }

        public void StopGraph()
        {
            ((IMediaControl)_graph).Stop();
            GraphState = BdaGraphState.Idle;
        }

        /// <summary>
        /// Leaves the transponder: the graph is paused or stopped as the card is set up, and
        /// decoding stops.
        /// </summary>
        public void IdleGraph()
        {
            if (PauseGraphWhenIdle)
            {
                ((IMediaControl)_graph).Pause();
            }
            else
            {
                ((IMediaControl)_graph).Stop();
            }
            _isTuned = false;
            CurrentServiceTuning = null;
            CurrentSatellite = null;
            GraphState = BdaGraphState.Idle;
            _mdapiSlots.Where(s => s.CurrentlyDecoding != null).ToList().ForEach(s => s.StopDecoding());
        }

        public bool WaitForSignalLock()
        {
            DateTime timeout = DateTime.UtcNow.AddMilliseconds(SignalLockTimeoutMilliseconds);
            while (!SignalLocked && DateTime.UtcNow < timeout)
            {
                Thread.Sleep(50);
            }
            return SignalLocked;
        }

        public bool SignalLocked
        {
            get
            {
                bool locked;
                ((IBDA_SignalStatistics)_tuner).get_SignalLocked(out locked);
                return locked;
            }
        }

        public int SignalQuality
        {
            get
            {
                int quality;
                ((IBDA_SignalStatistics)_tuner).get_SignalQuality(out quality);
                return quality;
            }
        }

        public int SignalStrength
        {
            get
            {
                int strength;
                ((IBDA_SignalStatistics)_tuner).get_SignalStrength(out strength);
                return strength;
            }
        }

        public void SetPidFilter(IList<int> pids)
        {
            InvokeStreamProcessor("SetPidFilter", pids == null ? null : pids.ToArray());
        }

        /// <summary>Frees the MDAPI slots whose service no active stream carries any more.</summary>
        public void InitializeDecodingPrograms(Service service, ITuning tuning, List<ActiveCardStream> activeStreams)
        {
            foreach (MdapiSlot slot in _mdapiSlots.Where(s => s.CurrentlyDecoding != null))
            {
                if (!activeStreams.Any(a => !a.SkipDecoding && IsSameService(a.Tuning, slot.CurrentlyDecoding)))
                {
                    slot.StopDecoding();
                }
            }
        }

        public void OnServiceStreamStarted(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams)
        {
            if (activeStream.SkipDecoding || activeStream.TsProgram == null || activeStream.Tuning == null)
            {
                return;
            }
            MdapiSlot slot = _mdapiSlots.FirstOrDefault(s => IsSameService(s.CurrentlyDecoding, activeStream.Tuning));
            if (slot != null)
            {
                slot.CurrentlyDecodingCount++;
            }
            else
            {
                slot = _mdapiSlots.FirstOrDefault(s => s.CurrentlyDecoding == null);
                if (slot != null)
                {
                    StartDecoding(slot, activeStream);
                }
            }
        }

        public void OnServiceStreamStopped(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams)
        {
            MdapiSlot slot = _mdapiSlots.FirstOrDefault(s => IsSameService(s.CurrentlyDecoding, activeStream.Tuning));
            if (slot != null && !activeStream.SkipDecoding && --slot.CurrentlyDecodingCount <= 0)
            {
                slot.StopDecoding();
            }
        }

        public void OnServiceStreamUpdated(ActiveCardStream activeStream, List<ActiveCardStream> activeStreams)
        {
            MdapiSlot slot = _mdapiSlots.FirstOrDefault(s => IsSameService(s.CurrentlyDecoding, activeStream.Tuning));
            if (slot != null && activeStream.TsProgram != null)
            {
                int count = slot.CurrentlyDecodingCount;
                StartDecoding(slot, activeStream);
                slot.CurrentlyDecodingCount = count;
            }
        }

        private static void StartDecoding(MdapiSlot slot, ActiveCardStream activeStream)
        {
            int orbitalPosition = activeStream.Satellite != null ? activeStream.Satellite.OrbitalPosition : 0;
            slot.StartDecoding(activeStream.TsProgram, MdapiSlot.GetCaSystems(activeStream.TsProgram), activeStream.Tuning, orbitalPosition);
        }

        private static bool IsSameService(ITuning tuning1, ITuning tuning2)
        {
            return tuning1 != null && tuning2 != null && tuning1.SID == tuning2.SID && tuning1.TSID == tuning2.TSID && tuning1.Frequency == tuning2.Frequency;
        }

        private void InvokeStreamProcessor(string method, object argument)
        {
            _streamProcessor.GetType().InvokeMember(method, BindingFlags.InvokeMethod, null, _streamProcessor, new object[] { argument });
        }

        public void Dispose()
        {
            if (_graph != null)
            {
                ((IMediaControl)_graph).Stop();
                _mdapiSlots.Where(s => s.CurrentlyDecoding != null).ToList().ForEach(s => s.StopDecoding());
                _graph.RemoveFilter(_streamProcessor);
                _graph.RemoveFilter(_tuner);
                _graph.RemoveFilter(_networkProvider);
                _graph = null;
            }
        }
    }
}
