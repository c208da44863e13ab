/*
 * Two services read recording file formats: one lists them all sorted ascending by one property,
 * the other loads one by primary key.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using NHibernate.Criterion;

internal sealed class RecordingFileFormatLister : ServiceBase
{
    public RecordingFileFormatLister(ISessionContext context)
      : base(context)
    {
    }

    public List<RecordingFileFormat> GetRecordingFileFormats()
    {
        return GetSession().CreateCriteria<RecordingFileFormat>()
            .AddOrder(Order.Asc(StringLookup.Get(-2013743959)))
            .List<RecordingFileFormat>() as List<RecordingFileFormat>;
    }
}

internal sealed class RecordingFileFormatLoader : ServiceBase
{
    public RecordingFileFormatLoader(ISessionContext context)
      : base(context)
    {
    }

    public RecordingFileFormat GetRecordingFileFormat(Guid id)
    {
        // Get returns null when no format has this id, so callers must check.
        return GetSession().Get<RecordingFileFormat>(id);
    }
}
