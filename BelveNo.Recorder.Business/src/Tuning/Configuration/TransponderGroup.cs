using System.Collections.Generic;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning.Configuration
{
    /// <summary>
    /// One region of a tuning data file with its transponders.
    /// </summary>
    public class TransponderGroup
    {
        public TransponderGroup(int regionId)
        {
            this.Region = new Region() { RegionId = regionId };
            this.Transponders = new List<ITransponder>();
        }

        public Region Region { get; private set; }

        public IList<ITransponder> Transponders { get; private set; }
    }
}
