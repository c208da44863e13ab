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

internal sealed class ChannelLogoQuery : ServiceBase
{
  public ChannelLogoQuery(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// The stored logo, when it changed after the given time; the size arguments are not applied.
  /// </summary>
  public byte[] GetLogo(Guid channelId, int? width, int? height, bool useTransparentBackground, int? argbBackground, DateTime modifiedAfterTime)
  {
    Channel channel = GetSession().Get<Channel>(channelId);
    if (channel == null || channel.LogoImage == null || channel.LogoModifiedTime <= modifiedAfterTime)
    {
      return null;
    }
    return channel.LogoImage;
  }
}
