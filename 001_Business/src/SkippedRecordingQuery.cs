using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SkippedRecordingQuery : ServiceBase
{
    public List<SkippedRecording> GetSkippedRecordings()
    {
        var results = GetCurrentSession().CreateCriteria<SkippedRecording>()
            .List<SkippedRecording>() as List<SkippedRecording>;

        return results;
    }
}
