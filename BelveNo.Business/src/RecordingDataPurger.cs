/*
 * Runs three looked-up native SQL statements in a fixed order, binding each to the given recording
 * id under one parameter name.
 */
using BelveNo.Business.Common;
using System;

internal sealed class RecordingDataPurger : ServiceBase
{
    public RecordingDataPurger(ISessionContext context)
      : base(context)
    {
    }

    public void PurgeRecordingData(Guid recordingId)
    {
        GetSession().CreateSQLQuery(StringLookup.Get(-2013755122))
            .SetGuid(StringLookup.Get(-2013747046), recordingId).ExecuteUpdate();
        GetSession().CreateSQLQuery(StringLookup.Get(-2013755032))
            .SetGuid(StringLookup.Get(-2013747046), recordingId).ExecuteUpdate();
        GetSession().CreateSQLQuery(StringLookup.Get(-2013754683))
            .SetGuid(StringLookup.Get(-2013747046), recordingId).ExecuteUpdate();
        // Flushing after the third statement writes any pending session changes to the database
        // once.
        GetSession().Flush();
    }
}
