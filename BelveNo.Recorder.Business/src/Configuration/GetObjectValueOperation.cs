/*
 * Looks up the stored string for a configuration key, either opening and disposing its own context
 * or using the caller's.
 */
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class GetObjectValueOperation : DbOperation
    {
        public string Execute(string key)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities())
            {
                return Execute(db, key);
            }
        }

        public string Execute(RecorderTunerEntities db, string key)
        {
            // Returns null when no row has the key, and SingleOrDefault throws if more than one
            // row shares it.
            return (from c in db.Configurations where c.ConfigKey == key select c.Value).SingleOrDefault();
        }

    } // class
} // namespace
