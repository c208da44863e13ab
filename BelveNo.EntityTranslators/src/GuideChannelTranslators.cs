using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class GuideChannelTranslators
  {
    public static BelveNo.DataContracts.GuideChannel ToDataContract(BelveNo.BusinessEntities.GuideChannel guideChannel)
    {
      if (guideChannel == null)
      {
        return null;
      }
      return new BelveNo.DataContracts.GuideChannel()
      {
        GuideChannelId = guideChannel.GuideChannelId,
        XmlTvId = guideChannel.XmlTvId,
        Name = guideChannel.Name,
        ChannelType = guideChannel.ChannelType
      };
    }

    public static List<BelveNo.DataContracts.GuideChannel> ToDataContracts(IEnumerable<BelveNo.BusinessEntities.GuideChannel> guideChannels)
    {
      return guideChannels == null ? null : guideChannels.Select(ToDataContract).ToList();
    }

    public static BelveNo.BusinessEntities.GuideChannel ToBusinessEntity(BelveNo.DataContracts.GuideChannel guideChannel)
    {
      if (guideChannel == null)
      {
        return null;
      }
      return new BelveNo.BusinessEntities.GuideChannel()
      {
        GuideChannelId = guideChannel.GuideChannelId,
        XmlTvId = guideChannel.XmlTvId,
        Name = guideChannel.Name,
        ChannelType = guideChannel.ChannelType
      };
    }
  }
}
