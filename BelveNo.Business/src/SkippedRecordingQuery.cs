using BelveNo.Business.Common;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using NHibernate;
using NHibernate.Criterion;

internal sealed class SkippedRecordingQuery : ServiceBase
{
    public SkippedRecordingQuery(ISessionContext context)
      : base(context)
    {
    }

    /// <summary>
    /// Returns every skipped recording row, with no filter or ordering applied.
    /// </summary>
    public List<SkippedRecording> GetSkippedRecordings()
    {
        return GetSession().CreateCriteria<SkippedRecording>()
            .List<SkippedRecording>() as List<SkippedRecording>;
    }
}
