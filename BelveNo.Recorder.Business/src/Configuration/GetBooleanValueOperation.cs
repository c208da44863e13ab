/*
 * Reads a configuration string through GetStringValueOperation, in a new context or the caller's,
 * and turns it into a Boolean.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class GetBooleanValueOperation : DbOperation
    {
        public bool Execute(string key)
        {
            return CreateResult(new GetStringValueOperation().Execute(key));
        }

        public bool Execute(RecorderTunerEntities db, string key)
        {
            return CreateResult(new GetStringValueOperation().Execute(db, key));
        }

        private static bool CreateResult(string value)
        {
            bool outValue;
            // TryParse accepts "true" or "false" in any case and fails on null, so a missing key
            // or text like "1" or "yes" reads as false.
            if (Boolean.TryParse(value, out outValue))
            {
                return outValue;
            }
            return false;
        }

    } // class
} // namespace
