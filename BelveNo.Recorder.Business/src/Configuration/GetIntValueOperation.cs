/*
 * Reads a configuration string through GetStringValueOperation, in a new context or the caller's,
 * and parses it as a 32-bit integer.
 */
using System;
using System.Globalization;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class GetIntValueOperation : DbOperation
    {
        public int Execute(RecorderTunerEntities db, string key)
        {
            return CreateResult(new GetStringValueOperation().Execute(db, key));
        }

        public int Execute(string key)
        {
            return CreateResult(new GetStringValueOperation().Execute(key));
        }

        private int CreateResult(string value)
        {
            int outValue;
            // The invariant culture with NumberStyles.Integer allows only a sign and surrounding
            // whitespace, whatever the server locale. So "8080" gives 8080, while "8,080", "80.5",
            // null or a value beyond Int32 all give 0.
            if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out outValue))
            {
                return outValue;
            }
            return 0;
        }

    } // class
} // namespace
