using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class ChannelTranslators
  {
    public static BelveNo.DataContracts.Channel ToDataContract(BelveNo.BusinessEntities.Channel channel)
    {
      if (channel == null)
      {
        return null;
      }
      return new BelveNo.DataContracts.Channel()
      {
        ChannelId = channel.ChannelId,
        ChannelType = channel.ChannelType,
        DisplayName = channel.DisplayName,
        GuideChannelId = channel.GuideChannelId
      };
    }
  }
}
