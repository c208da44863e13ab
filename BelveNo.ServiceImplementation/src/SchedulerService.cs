using System;
using System.Linq;
using System.ServiceModel;
using BelveNo.Aspects;
using BelveNo.Business;
using BelveNo.DataContracts;
using BelveNo.EntityTranslators;
using BelveNo.ServiceContracts;

namespace BelveNo.ServiceImplementation
{
  [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://www.belveno.com", InstanceContextMode = InstanceContextMode.Single)]
  public class SchedulerService : ServiceBase, ISchedulerService
  {
    [ServiceMethod]
    public Channel[] GetChannelsInGroup(Guid channelGroupId, bool visibleOnly)
    {
      return SchedulerFacade.GetChannelsInGroup(channelGroupId, visibleOnly).Select(ChannelTranslators.ToDataContract).ToArray();
    }

    [ServiceMethod]
    public ChannelGroup[] GetAllChannelGroups(ChannelType channelType, bool visibleOnly)
    {
      return SchedulerFacade.GetAllChannelGroups(channelType, visibleOnly).Select(ChannelGroupTranslators.ToDataContract).ToArray();
    }

    [ServiceMethod]
    public Guid EnsureChannel(ChannelType channelType, string displayName, string channelGroupName)
    {
      return SchedulerFacade.EnsureChannel(channelType, displayName, channelGroupName);
    }

    [ServiceMethod]
    public Channel GetChannelById(Guid channelId)
    {
      return ChannelTranslators.ToDataContract(SchedulerFacade.GetChannelById(channelId));
    }

    [ServiceMethod]
    public void AttachChannelToGuide(Guid channelId, Guid guideChannelId)
    {
      SchedulerFacade.AttachChannelToGuide(channelId, guideChannelId);
    }
  }
}
