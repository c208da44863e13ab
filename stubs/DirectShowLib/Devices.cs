// Stand-in for the BDA devices behind DirectShowLib (network providers, the virtual tuners and the
// native stream-processor filter); no registry serves them. A tuner tuned to a frequency plays the
// file "<frequency>.ts" of its folder in a loop while the graph runs and hands its 188-byte packets
// downstream; the stream processor passes them to the callback set on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib.BDA;

namespace DirectShowLib.BDA
{
    public interface ITuner
    {
        int put_TuningSpace(ITuningSpace tuningSpace);
        int put_TuneRequest(ITuneRequest tuneRequest);
    }

    public interface IBDA_SignalStatistics
    {
        int get_SignalLocked(out bool locked);
        int get_SignalQuality(out int quality);
        int get_SignalStrength(out int strength);
    }

    [Guid("216C62DF-6D7F-4e9a-8571-05F14EDB766A")]
    public class DVBTNetworkProvider : NetworkProvider { public DVBTNetworkProvider() : base(".dvbt") { } }

    [Guid("FA4B375A-45B4-4d45-8440-263957B11623")]
    public class DVBSNetworkProvider : NetworkProvider { public DVBSNetworkProvider() : base(".dvbs") { } }

    [Guid("DC0C0FE7-0485-4266-B93F-68FBF80ED834")]
    public class DVBCNetworkProvider : NetworkProvider { public DVBCNetworkProvider() : base(".dvbc") { } }

    [Guid("0DAD2FDD-5FD7-11D3-8F50-00C04F7971E2")]
    public class ATSCNetworkProvider : NetworkProvider { public ATSCNetworkProvider() : base(".atsc") { } }

    public abstract class NetworkProvider : GraphFilter, ITuner
    {
        private readonly string _network;

        protected NetworkProvider(string network)
        {
            _network = network;
        }

        internal override bool CanConnectTo(GraphFilter downstream)
        {
            var tuner = downstream as VirtualTuner;
            return tuner != null && tuner.Network == _network;
        }

        public int put_TuningSpace(ITuningSpace tuningSpace)
        {
            return 0;
        }

        public int put_TuneRequest(ITuneRequest tuneRequest)
        {
            ILocator locator;
            int frequency;
            tuneRequest.get_Locator(out locator);
            locator.get_CarrierFrequency(out frequency);
            if (frequency <= 0 && locator is IATSCLocator)
            {
                ((IATSCLocator)locator).get_PhysicalChannel(out frequency);
            }
            var tuner = this.Downstream as VirtualTuner;
            return tuner == null ? -1 : tuner.Tune(frequency);
        }
    }

    /// <summary>A virtual BDA tuner: a folder of transport-stream files, one per frequency.</summary>
    public class VirtualTuner : GraphFilter, IBDA_SignalStatistics
    {
        private const int PacketsPerDelivery = 100;
        private readonly object _lock = new object();
        private string _file;
        private Thread _thread;
        private volatile bool _flowing;

        internal VirtualTuner(string devicePath)
        {
            this.DevicePath = devicePath;
            this.Network = Path.GetExtension(devicePath).ToLowerInvariant();
        }

        public string DevicePath { get; private set; }

        internal string Network { get; private set; }

        internal int Tune(int frequency)
        {
            lock (_lock)
            {
                StopFlow();
                string file = Path.Combine(this.DevicePath, frequency + ".ts");
                _file = File.Exists(file) ? file : null;
                if (this.Downstream != null)
                {
                    this.Downstream.Reset();
                }
                if (this.State == FilterState.Running)
                {
                    StartFlow();
                }
            }
            return 0;
        }

        internal override void SetState(FilterState state)
        {
            lock (_lock)
            {
                base.SetState(state);
                if (state == FilterState.Running)
                {
                    StartFlow();
                }
                else
                {
                    StopFlow();
                }
            }
        }

        public int get_SignalLocked(out bool locked)
        {
            locked = _flowing;
            return 0;
        }

        public int get_SignalQuality(out int quality)
        {
            quality = _flowing ? 100 : 0;
            return 0;
        }

        public int get_SignalStrength(out int strength)
        {
            strength = _flowing ? 100 : 0;
            return 0;
        }

        private void StartFlow()
        {
            if (_file == null || _thread != null)
            {
                return;
            }
            _thread = new Thread(Play) { IsBackground = true, Name = "Virtual tuner " + Path.GetFileName(this.DevicePath) };
            _flowing = true;
            _thread.Start(_file);
        }

        private void StopFlow()
        {
            Thread thread = _thread;
            _thread = null;
            _flowing = false;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        private void Play(object file)
        {
            byte[] buffer = new byte[PacketsPerDelivery * 188];
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                using (FileStream stream = new FileStream((string)file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    while (_flowing)
                    {
                        int length = stream.Read(buffer, 0, buffer.Length);
                        if (length < 188)
                        {
                            stream.Position = 0;
                            continue;
                        }
                        GraphFilter downstream = this.Downstream;
                        if (downstream != null)
                        {
                            downstream.Deliver(handle.AddrOfPinnedObject(), length / 188);
                        }
                        Thread.Sleep(10);
                    }
                }
            }
            finally
            {
                handle.Free();
            }
        }
    }

    /// <summary>
    /// The native stream-processor filter: calls the sink's OnPacketsReceived(IntPtr, int) and
    /// OnReset(), which COM reaches by the sink's vtable and the stand-in binds by name.
    /// </summary>
    [Guid("A109F46A-7A29-4600-8A60-1EB1ED4A26CD")]
    public class StreamProcessorFilter : GraphFilter
    {
        private Func<IntPtr, int, int> _onPacketsReceived;
        private Func<int> _onReset;

        public int SetCallback(object callback)
        {
            _onPacketsReceived = (Func<IntPtr, int, int>)Delegate.CreateDelegate(typeof(Func<IntPtr, int, int>), callback, "OnPacketsReceived");
            _onReset = (Func<int>)Delegate.CreateDelegate(typeof(Func<int>), callback, "OnReset");
            return 0;
        }

        /// <summary>
        /// The virtual tuners have no hardware PID filter: every packet of the stream passes, as
        /// from a tuner without one, and each of the card's stream processors picks its PIDs.
        /// </summary>
        public int SetPidFilter(int[] pids)
        {
            return 0;
        }

        internal override void Reset()
        {
            var onReset = _onReset;
            if (onReset != null)
            {
                onReset();
            }
        }

        internal override void Deliver(IntPtr data, int packetCount)
        {
            var onPacketsReceived = _onPacketsReceived;
            if (onPacketsReceived != null && this.State == FilterState.Running)
            {
                onPacketsReceived(data, packetCount);
            }
        }
    }
}

namespace DirectShowLib.Utils
{
    public static class FilterGraphTools
    {
        private static readonly Dictionary<Guid, Type> Classes = new Dictionary<Guid, Type>
        {
            { typeof(DVBTNetworkProvider).GUID, typeof(DVBTNetworkProvider) },
            { typeof(DVBSNetworkProvider).GUID, typeof(DVBSNetworkProvider) },
            { typeof(DVBCNetworkProvider).GUID, typeof(DVBCNetworkProvider) },
            { typeof(ATSCNetworkProvider).GUID, typeof(ATSCNetworkProvider) },
            { typeof(StreamProcessorFilter).GUID, typeof(StreamProcessorFilter) },
        };

        public static IBaseFilter AddFilterFromClsid(IGraphBuilder graphBuilder, Guid clsid, string name)
        {
            Type type;
            if (!Classes.TryGetValue(clsid, out type))
            {
                throw new COMException("Class not registered", unchecked((int)0x80040154));
            }
            IBaseFilter filter = (IBaseFilter)Activator.CreateInstance(type);
            graphBuilder.AddFilter(filter, name);
            return filter;
        }

        public static IBaseFilter AddFilterByDevicePath(IGraphBuilder graphBuilder, string devicePath, string name)
        {
            if (!Directory.Exists(devicePath))
            {
                throw new ArgumentException("Device not found: " + devicePath);
            }
            IBaseFilter filter = new VirtualTuner(devicePath);
            graphBuilder.AddFilter(filter, name);
            return filter;
        }
    }
}
