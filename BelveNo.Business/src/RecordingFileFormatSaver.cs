using BelveNo.Business.Common;
using System;
using System.ServiceModel;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;
using BelveNo.Common;

internal sealed class RecordingFileFormatSaver : ServiceBase
{
    public RecordingFileFormatSaver(ISessionContext context)
      : base(context)
    {
    }

    public void SaveRecordingFileFormat(RecordingFileFormat recordingFileFormat)
    {
        // An empty id marks a new entry, so it gets a fresh Guid and is inserted; any other id is
        // updated in place.
        if (recordingFileFormat.RecordingFileFormatId == Guid.Empty)
        {
            recordingFileFormat.RecordingFileFormatId = Guid.NewGuid();
            GetSession().Save(recordingFileFormat);
        }
        else
        {
            GetSession().Update(recordingFileFormat);
        }
    }
}
