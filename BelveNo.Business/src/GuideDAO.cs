/*
 * Four read-only lookups share one pattern: each is built from an ISessionContext passed to
 * ServiceBase and queries through the session that GetSession returns. Plugin services and active
 * event listeners are fetched by key, and guide channels by type or by name.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;

using NHibernate;
using NHibernate.Criterion;

using Iesi.Collections;

using BelveNo.DataAccess;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using GuideChannel = BelveNo.BusinessEntities.GuideChannel;
using BelveNo.Common;

internal sealed class PluginRepository : ServiceBase
{
  public PluginRepository(ISessionContext context)
    : base(context)
  {
  }

  public PluginService GetPlugin(Guid serviceId)
  {
    // Session Get looks the plugin up by identifier and returns null when no row matches.
    return GetSession().Get<PluginService>(serviceId);
  }
}

internal sealed class GuideChannelRepository : ServiceBase
{
  public GuideChannelRepository(ISessionContext context)
    : base(context)
  {
  }

  public List<GuideChannel> GetChannelsByType(ChannelType channelType)
  {
    // The property names are strings resolved against GuideChannel's mapping.
    return GetSession().CreateCriteria<GuideChannel>()
        .Add(Restrictions.Eq("ChannelType", channelType))
        .AddOrder(Order.Asc("SortOrder"))
        .List<GuideChannel>() as List<GuideChannel>;
  }
}

internal sealed class GuideChannelFinder : ServiceBase
{
  public GuideChannelFinder(ISessionContext context)
    : base(context)
  {
  }

  public GuideChannel FindChannelByName(string name)
  {
    ICriteria criteria = GetSession().CreateCriteria<GuideChannel>();
    // UniqueResult returns null for no match and throws if several channels share the name.
    return criteria.Add(Restrictions.Eq("Name", name)).UniqueResult<GuideChannel>();
  }
}

internal sealed class ActiveEventListenerRepository : ServiceBase
{
  public ActiveEventListenerRepository(ISessionContext context)
    : base(context)
  {
  }

  public ActiveEventListener GetEventListener(string eventListenerID)
  {
    // Returns null when no listener has this identifier.
    return GetSession().Get<ActiveEventListener>(eventListenerID);
  }
}
