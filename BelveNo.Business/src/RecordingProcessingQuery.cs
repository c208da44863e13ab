/*
 * Fetches every RecordingProcessing whose Recording has the given id, with no ordering applied.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using BelveNo.Common;
using BelveNo.EntityTranslators;
using NHibernate.Criterion;

internal sealed class RecordingProcessingQuery : ServiceBase
{
    public RecordingProcessingQuery(ISessionContext context)
      : base(context)
    {
    }

    public List<RecordingProcessing> GetRecordingProcessings(Guid recordingId)
    {
        // The "Recording.Id" path filters on the associated recording's id.
        return this.GetSession()
          .CreateCriteria(typeof(RecordingProcessing))
            .Add(Restrictions.Eq("Recording.Id", recordingId))
            .List<RecordingProcessing>() as List<RecordingProcessing>;
    }
}
