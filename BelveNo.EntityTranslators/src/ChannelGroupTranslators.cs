namespace BelveNo.EntityTranslators
{
  public static class ChannelGroupTranslators
  {
    public static BelveNo.DataContracts.ChannelGroup ToDataContract(BelveNo.BusinessEntities.ChannelGroup channelGroup)
    {
      if (channelGroup == null)
      {
        return null;
      }
      return new BelveNo.DataContracts.ChannelGroup()
      {
        ChannelGroupId = channelGroup.ChannelGroupId,
        ChannelType = channelGroup.ChannelType,
        GroupName = channelGroup.GroupName,
        VisibleInGuide = channelGroup.VisibleInGuide
      };
    }
  }
}
