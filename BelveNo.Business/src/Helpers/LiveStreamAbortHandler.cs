using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class LiveStreamAbortHandler : ProcessorBase
{
  public void LiveStreamAborted(LiveStream abortedStream, LiveStreamAbortReason reason, UpcomingProgram program)
  {
    EventPublisher.DispatchEvent(EventKind.Live, new object[] { abortedStream, reason, program });
  }
}
