using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Tuning.Configuration;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetSatelliteConfigsOperation : Operation
    {
        /// <summary>
        /// The satellites of the satellite configuration registered in the IoC container, without
        /// their transponders.
        /// </summary>
        public IList<BelveNo.Recorder.Entities.SatelliteConfig> Execute()
        {
            List<BelveNo.Recorder.Entities.SatelliteConfig> result = new List<BelveNo.Recorder.Entities.SatelliteConfig>();
            foreach (SatelliteConfig config in IoC.Get<ISatelliteConfigs>().AllSatelliteConfigs)
            {
                result.Add(new BelveNo.Recorder.Entities.SatelliteConfig() { OrbitalPosition = config.OrbitalPosition, Name = config.Name });
            }
            return result;
        }
    }
}
