using BelveNo.Business.Common;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using NHibernate;
using NHibernate.Criterion;

internal sealed class PendingRenameQuery : ServiceBase
{
    public PendingRenameQuery(ISessionContext context)
      : base(context)
    {
    }

    /// <summary>
    /// Returns every pending rename row. No filter or ordering is applied, so the order is whatever
    /// the database yields.
    /// </summary>
    public List<RecordingPendingRename> GetPendingRenames()
    {
        return GetSession()
            .CreateCriteria<RecordingPendingRename>()
            .List<RecordingPendingRename>() as List<RecordingPendingRename>;
    }
}
