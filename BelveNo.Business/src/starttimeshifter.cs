/*
 * Runs one looked-up native SQL update with a cutoff parameter set twelve hours before the current
 * local time, then flushes.
 */
using BelveNo.Business.Common;
using System;

internal sealed class StartTimeShifter : ServiceBase
{
    public StartTimeShifter(ISessionContext context)
      : base(context)
    {
    }

    public void ShiftStartTimesBack()
    {
        GetSession().CreateSQLQuery(StringLookup.Get(-2013756217))
            .SetDateTime(StringLookup.Get(-2013756408), DateTime.Now.AddHours(-12))
            .ExecuteUpdate();
        GetSession().Flush();
    }
}
