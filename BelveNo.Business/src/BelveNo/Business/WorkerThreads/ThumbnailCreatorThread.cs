using System.Collections.Generic;
using BelveNo.BusinessEntities;

namespace BelveNo.Business.WorkerThreads
{
  /// <summary>
  /// Collects the recordings that still need a thumbnail.
  /// </summary>
  public static class ThumbnailCreatorThread
  {
    private static readonly Queue<Recording> _recordings = new Queue<Recording>();

    public static void RecordingAdded(Recording recording)
    {
      lock (_recordings)
      {
        _recordings.Enqueue(recording);
      }
    }
  }
}
