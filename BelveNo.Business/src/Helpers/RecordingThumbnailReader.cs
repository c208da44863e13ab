using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Recording = BelveNo.BusinessEntities.Recording;

internal sealed class RecordingThumbnailReader : ServiceBase
{
  public RecordingThumbnailReader(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The thumbnail that was written beside the recording file (same name, .jpg), when it changed
  /// after the given time.
  /// </summary>
  public byte[] GetRecordingThumbnail(Guid recordingId, int width, int height, int? argbBackground, DateTime modifiedAfterTime)
  {
    Recording recording = GetSession().Get<Recording>(recordingId);
    if (recording != null)
    {
      string thumbnail = Path.ChangeExtension(recording.RecordingFileName, ".jpg");
      if (File.Exists(thumbnail) && File.GetLastWriteTime(thumbnail) > modifiedAfterTime)
      {
        return File.ReadAllBytes(thumbnail);
      }
    }
    return null;
  }
}
