namespace BelveNo.DataContracts.RestTranslators
{
    public static class ChannelTranslators
    {
        public static BelveNo.DataContracts.Channel ToBusinessEntity(Rest.Channel channel)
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

        public static Rest.Channel ToDataContract(BelveNo.DataContracts.Channel channel)
        {
            if (channel == null)
            {
                return null;
            }
            return new Rest.Channel()
            {
                ChannelId = channel.ChannelId,
                ChannelType = channel.ChannelType,
                DisplayName = channel.DisplayName,
                GuideChannelId = channel.GuideChannelId
            };
        }
    }
}
