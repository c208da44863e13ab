using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using Channel = BelveNo.BusinessEntities.Channel;
using ChannelGroup = BelveNo.BusinessEntities.ChannelGroup;

internal sealed class ChannelIdentifierFactory : ServiceBase
{
  public ChannelIdentifierFactory(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The id of the named group of this channel type; the group is created when it is missing, and
  /// an empty name stands for the group of all channels of the type.
  /// </summary>
  public Guid CreateIdentifier(ChannelType channelType, string groupName)
  {
    if (String.IsNullOrEmpty(groupName))
    {
      return channelType == ChannelType.Television ? BelveNo.DataContracts.ChannelGroup.AllTvChannelsGroupId : BelveNo.DataContracts.ChannelGroup.AllRadioChannelsGroupId;
    }
    ChannelGroup group = new ChannelGroupByNameQuery(GetContext()).FindChannelGroup(groupName, channelType);
    if (group == null)
    {
      group = new ChannelGroup() { ChannelGroupId = Guid.NewGuid(), GroupName = groupName, ChannelType = channelType, VisibleInGuide = true };
      GetSession().Save(group);
    }
    return group.ChannelGroupId;
  }
}
