// Stand-in for DirectShowLib's DsDevice and FilterCategory (the library is not served by any registry).
// Devices are the virtual BDA tuners: one sub-folder each of the folder named by the
// "VirtualTunerFolder" app setting (or the environment variable of that name). The folder's
// extension gives the network the tuner takes (.dvbs, .dvbc, .dvbt, .atsc); it holds one
// transport-stream file per frequency, named "<frequency>.ts".
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid BDASourceFiltersCategory = new Guid("71985F48-1CA1-11d3-9CC8-00C04F7971E0");
    }

    public class DsDevice : IDisposable
    {
        public const string DeviceFolderSetting = "VirtualTunerFolder";

        private DsDevice(string path)
        {
            this.DevicePath = path;
            this.Name = Path.GetFileNameWithoutExtension(path);
        }

        public string Name { get; private set; }

        public string DevicePath { get; private set; }

        public static string DeviceFolder
        {
            get { return ConfigurationManager.AppSettings[DeviceFolderSetting] ?? Environment.GetEnvironmentVariable(DeviceFolderSetting); }
        }

        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            string folder = DeviceFolder;
            if (filterCategory != FilterCategory.BDASourceFiltersCategory || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new DsDevice[0];
            }
            return Directory.GetDirectories(folder).OrderBy(d => d).Select(d => new DsDevice(Path.GetFullPath(d))).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
