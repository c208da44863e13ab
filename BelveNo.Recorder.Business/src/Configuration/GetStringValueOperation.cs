/*
 * Reads a configuration value by key through GetObjectValueOperation, on a supplied context or
 * without one, and returns an empty string whenever that lookup gives null.
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class GetStringValueOperation : DbOperation
    {
        public string Execute(RecorderTunerEntities db, string key)
        {
            string val = new GetObjectValueOperation().Execute(db, key);
            return val ?? string.Empty;
        }

        public string Execute(string key)
        {
            string val = new GetObjectValueOperation().Execute(key);
            return val ?? string.Empty;
        }
    }
}
