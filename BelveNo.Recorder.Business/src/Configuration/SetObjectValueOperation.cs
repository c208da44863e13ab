/*
 * Stores any value under a key as its ToString text, with null stored as an empty string, e.g. the
 * port 49942 becomes "49942".
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class SetObjectValueOperation : DbOperation
    {
        public void Execute(string key, object value)
        {
            string stringValue = string.Empty;
            if (value != null)
            {
                stringValue = value.ToString();
            }
            new SetStringValueOperation().Execute(key, stringValue);
        }

    } // class
} // namespace
