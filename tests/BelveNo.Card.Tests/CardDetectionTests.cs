using System;
using System.IO;
using System.Linq;
using BelveNo.Recorder.Bda;
using DirectShowLib.BDA;
using Xunit;

namespace BelveNo.Card.Tests
{
    public class CardDetectionTests
    {
        [Fact]
        public void TunersAreDetectedByTheNetworkTheyConnectTo()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tuners-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Sat A.dvbs"));
            Directory.CreateDirectory(Path.Combine(folder, "Terrestrial B.dvbt"));
            Environment.SetEnvironmentVariable("VirtualTunerFolder", folder);
            try
            {
                Assert.Equal(new[] { "Sat A" }, BdaCards.GetDevices(DVBSystemType.Satellite).Select(d => d.Name));
                Assert.Equal(Path.Combine(folder, "Terrestrial B.dvbt"), BdaCards.GetDevices(DVBSystemType.Terrestrial).Single().DevicePath);
                Assert.Empty(BdaCards.GetDevices(DVBSystemType.Cable));
                Assert.Empty(BdaCards.GetAtscDevices());
            }
            finally
            {
                Environment.SetEnvironmentVariable("VirtualTunerFolder", null);
                Directory.Delete(folder, true);
            }
        }
    }
}
