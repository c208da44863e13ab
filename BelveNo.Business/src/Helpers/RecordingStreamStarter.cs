using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using BelveNo.StreamingServer.ServiceAgents;

internal sealed class RecordingStreamStarter : ProcessorBase
{
  /// <returns>The RTSP URL of the recording's stream, or null when the streaming server is not reached.</returns>
  public string StartRecordingStream(string recordingFileName)
  {
    if (StreamingServerHost.Instance.RegisterApplication("BelveNo.Core"))
    {
      using (StreamingServiceAgent streamingService = new StreamingServiceAgent())
      {
        return streamingService.AddStream(recordingFileName, Guid.NewGuid().ToString("N"));
      }
    }
    return null;
  }
}
