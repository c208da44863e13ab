using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using NHibernate;
using NHibernate.Criterion;

internal sealed class PendingRenameQuery : ServiceBase
{
    public List<RecordingPendingRename> GetPendingRenames()
    {
        var results = GetCurrentSession()
            .CreateCriteria<RecordingPendingRename>()
            .List<RecordingPendingRename>() as List<RecordingPendingRename>;

        return results;
    }
}
