/*
 * Holds a satellite's name, orbital position and transponder list. The list is created with the
 * object and has no setter, so callers fill the same list in place.
 */
using System.Collections.Generic;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
    public class SatelliteConfig
    {
        private List<ITransponder> _transponders = new List<ITransponder>();

        public string Name { get; set; }

        public int OrbitalPosition { get; set; }

        public IList<ITransponder> Transponders
        {
            get
            {
                return _transponders;
            }
        }

    }
}
