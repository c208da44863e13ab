using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Business.WorkerThreads
{
  public static class ThumbnailCreatorThread
  {
  }
}
