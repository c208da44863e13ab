using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal static class CacheNotifier
{
  /// <summary>
  /// Drops what the caches keep for a setting once it changed.
  /// </summary>
  public static void NotifyChanged(ISession session, string module, string key)
  {
    IoC.Get<BelveNo.Business.Cache.IUpcomingCache>().Invalidate(Guid.Empty, false);
  }
}
