using System;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;

namespace BelveNo.ServiceAgents
{
    public class GuideServiceAgent : ServiceAgentBase<IGuideService>
    {
        public GuideServiceAgent()
            : base("GuideService")
        {
        }

        public Guid EnsureChannel(string xmltvId, string name, ChannelType channelType)
        {
            return this.Proxy.EnsureChannel(xmltvId, name, channelType);
        }

        public Guid ImportProgram(GuideProgram guideProgram, GuideSource source)
        {
            return this.Proxy.ImportProgram(guideProgram, source);
        }
    }
}
