using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IGuideService
    {
        [OperationContract]
        Guid AddChannel(string xmltvId, string name, ChannelType channelType);

        [OperationContract]
        void DeleteChannel(Guid guideChannelId);

        [OperationContract]
        GuideChannel SaveChannel(GuideChannel channel);

        [OperationContract]
        Guid EnsureChannel(string xmltvId, string name, ChannelType channelType);

        [OperationContract]
        GuideChannel[] GetAllChannels(ChannelType channelType);

        [OperationContract]
        GuideChannel GetChannelByXmlTvId(string xmlTvId);

        [OperationContract]
        GuideChannel GetChannelByName(string name);

        [OperationContract]
        Guid ImportProgram(GuideProgram guideProgram, GuideSource source);

        [OperationContract]
        void ImportPrograms(GuideProgram[] guidePrograms, GuideSource source);

        [OperationContract]
        GuideProgram GetProgramById(Guid guideProgramId);

        [OperationContract]
        GuideProgramSummary[] GetChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime);

        [OperationContract]
        GuideProgramSummary[] GetChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime);

        [OperationContract]
        string[] GetAllCategories();

        [OperationContract]
        void DeleteOldPrograms();

        [OperationContract]
        void DeleteAllPrograms();

        [OperationContract]
        void StartGuideImport();

        [OperationContract]
        void EndGuideImport();

        [OperationContract]
        List<GuideProgram> GetFullChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime, bool includeCredits);

        [OperationContract]
        List<GuideProgram> GetFullChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime, bool includeCredits);
    }
}
