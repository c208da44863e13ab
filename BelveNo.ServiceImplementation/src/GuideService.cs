using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.ServiceContracts;
using BelveNo.DataContracts;
using BelveNo.EntityTranslators;
using System.ServiceModel;
using BelveNo.Business;
using BelveNo.Aspects;

namespace BelveNo.ServiceImplementation
{
  [System.CodeDom.Compiler.GeneratedCode("SoaCodeGen", "1.0.0.0")]
  [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://www.belveno.com", InstanceContextMode = InstanceContextMode.Single)]
  public class GuideService : ServiceBase, IGuideService
  {
    [ServiceMethod]
    public Guid AddChannel(string xmltvId, string name, ChannelType channelType)
    {
      return GuideFacade.AddChannel(xmltvId, name, channelType);
    }

    [ServiceMethod]
    public void DeleteChannel(Guid guideChannelId)
    {
      GuideFacade.DeleteChannel(guideChannelId);
    }

    [ServiceMethod]
    public GuideChannel SaveChannel(GuideChannel channel)
    {
      return GuideChannelTranslators.ToDataContract(GuideFacade.SaveChannel(GuideChannelTranslators.ToBusinessEntity(channel)));
    }

    [ServiceMethod]
    public Guid EnsureChannel(string xmltvId, string name, ChannelType channelType)
    {
      return GuideFacade.EnsureChannel(xmltvId, name, channelType);
    }

    [ServiceMethod]
    public GuideChannel[] GetAllChannels(ChannelType channelType)
    {
      var result = GuideChannelTranslators.ToDataContracts(GuideFacade.GetAllChannels(channelType));
      if (result != null)
      {
        return result.ToArray();
      }
      return null;
    }

    [ServiceMethod]
    public GuideChannel GetChannelByXmlTvId(string xmlTvId)
    {
      return GuideChannelTranslators.ToDataContract(GuideFacade.GetChannelByXmlTvId(xmlTvId));
    }

    [ServiceMethod]
    public GuideChannel GetChannelByName(string name)
    {
      return GuideChannelTranslators.ToDataContract(GuideFacade.GetChannelByName(name));
    }

    [ServiceMethod]
    public Guid ImportProgram(GuideProgram guideProgram, GuideSource source)
    {
      return GuideFacade.ImportProgram(GuideProgramTranslators.ToBusinessEntity(guideProgram), source);
    }

    [ServiceMethod]
    public void ImportPrograms(GuideProgram[] guidePrograms, GuideSource source)
    {
      GuideFacade.ImportPrograms(GuideProgramTranslators.ToBusinessEntities(guidePrograms), source);
    }

    [ServiceMethod]
    public GuideProgram GetProgramById(Guid guideProgramId)
    {
      return GuideProgramTranslators.ToDataContract(GuideFacade.GetProgramById(guideProgramId));
    }

    [ServiceMethod]
    public GuideProgramSummary[] GetChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime)
    {
      var result = GuideFacade.GetChannelsProgramsBetween(guideChannelIds, lowerTime, upperTime);
      if (result != null)
      {
        return result.ToArray();
      }
      return null;
    }

    [ServiceMethod]
    public GuideProgramSummary[] GetChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime)
    {
      var result = GuideFacade.GetChannelProgramsBetween(guideChannelId, lowerTime, upperTime);
      if (result != null)
      {
        return result.ToArray();
      }
      return null;
    }

    [ServiceMethod]
    public string[] GetAllCategories()
    {
      return GuideFacade.GetAllCategories();
    }

    [ServiceMethod]
    public void DeleteOldPrograms()
    {
      GuideFacade.DeleteOldPrograms();
    }

    [ServiceMethod]
    public void DeleteAllPrograms()
    {
      GuideFacade.DeleteAllPrograms();
    }

    [ServiceMethod]
    public void StartGuideImport()
    {
      GuideFacade.StartGuideImport();
    }

    [ServiceMethod]
    public void EndGuideImport()
    {
      GuideFacade.EndGuideImport();
    }

    [ServiceMethod]
    public List<GuideProgram> GetFullChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime, bool includeCredits)
    {
      return GuideProgramTranslators.ToDataContracts(GuideFacade.GetFullChannelProgramsBetween(guideChannelId, lowerTime, upperTime, includeCredits));
    }

    [ServiceMethod]
    public List<GuideProgram> GetFullChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime, bool includeCredits)
    {
      return GuideProgramTranslators.ToDataContracts(GuideFacade.GetFullChannelsProgramsBetween(guideChannelIds, lowerTime, upperTime, includeCredits));
    }
  }
}
