using System;
using System.Collections.Generic;
using DirectShowLib;
using DirectShowLib.BDA;
using DirectShowLib.Utils;

namespace BelveNo.Recorder.Bda
{
    /// <summary>
    /// Lists the BDA source filters that connect to the network provider of one network type.
    /// </summary>
    public static class BdaCards
    {
        public static IList<DsDevice> GetDevices(DVBSystemType systemType)
        {
            switch (systemType)
            {
                case DVBSystemType.Satellite: return GetDevices(typeof(DVBSNetworkProvider).GUID);
                case DVBSystemType.Cable: return GetDevices(typeof(DVBCNetworkProvider).GUID);
                case DVBSystemType.Terrestrial: return GetDevices(typeof(DVBTNetworkProvider).GUID);
                default: return new List<DsDevice>();
            }
        }

        public static IList<DsDevice> GetAtscDevices()
        {
            return GetDevices(typeof(ATSCNetworkProvider).GUID);
        }

        private static IList<DsDevice> GetDevices(Guid networkProviderClsid)
        {
            List<DsDevice> devices = new List<DsDevice>();
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(FilterCategory.BDASourceFiltersCategory))
            {
                IFilterGraph2 graph = (IFilterGraph2)new FilterGraph();
                ICaptureGraphBuilder2 builder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
                builder.SetFiltergraph(graph);
                IBaseFilter networkProvider = FilterGraphTools.AddFilterFromClsid(graph, networkProviderClsid, "Network Provider");
                IBaseFilter tuner = FilterGraphTools.AddFilterByDevicePath(graph, device.DevicePath, device.Name);
                if (builder.RenderStream(null, null, networkProvider, null, tuner) >= 0)
                {
                    devices.Add(device);
                }
                else
                {
                    device.Dispose();
                }
                graph.RemoveFilter(tuner);
                graph.RemoveFilter(networkProvider);
            }
            return devices;
        }
    }
}
