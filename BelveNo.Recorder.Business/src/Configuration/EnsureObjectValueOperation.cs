/*
 * Writes a configuration value only when reading the key gives null, so any stored non-null
 * string, even an empty one, is kept.
 */
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class EnsureObjectValueOperation : DbOperation
    {
        public void Execute(string key, object value)
        {
            object dbValue = new GetObjectValueOperation().Execute(key);
            if (dbValue == null)
            {
                new SetObjectValueOperation().Execute(key, value);
            }
        }
    }
}
