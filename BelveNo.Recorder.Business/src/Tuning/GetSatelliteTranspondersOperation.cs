/*
 * Resolves the satellite configuration provider from the IoC container on each call and asks it
 * for the given satellite's transponder list.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetSatelliteTranspondersOperation : Operation
    {
        public IList<ITransponder> Execute(Satellite satellite)
        {
            ISatelliteConfigs satelliteConfigs = IoC.Get<ISatelliteConfigs>();
            return satelliteConfigs.GetTransponders(satellite);
        }

    } // class
} // namespace
