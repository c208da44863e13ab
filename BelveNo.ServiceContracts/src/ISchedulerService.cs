using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface ISchedulerService
    {
        [OperationContract]
        Channel[] GetChannelsInGroup(Guid channelGroupId, bool visibleOnly);

        [OperationContract]
        ChannelGroup[] GetAllChannelGroups(ChannelType channelType, bool visibleOnly);

        [OperationContract]
        Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName);

        [OperationContract]
        Channel GetChannelById(Guid channelId);

        [OperationContract]
        void AttachChannelToGuide(Guid channelId, Guid guideChannelId);
    }
}
