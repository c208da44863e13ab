using System;
using System.Linq;
using System.ServiceModel;
using BelveNo.Business;
using BelveNo.DataContracts;
using BelveNo.Recorder.ServiceAgents;
using Xunit;

namespace BelveNo.Link.Tests
{
    [Collection("link")]
    public class CoreLinkTests
    {
        private readonly LinkFixture _link;

        public CoreLinkTests(LinkFixture link)
        {
            _link = link;
        }

        [Fact]
        public void RecorderConnectsToTheCoreAndListsAndCreatesCoreChannels()
        {
            using (RecorderAdminServiceAgent agent = _link.Agent())
            {
                string error;
                Assert.False(agent.ReconnectToCoreServices("localhost", 1, out error));
                Assert.True(agent.ReconnectToCoreServices("localhost", LinkFixture.CorePort, out error), error);
                Assert.True(agent.EnsureConnectedToCoreServices());
                Assert.Equal(LinkFixture.CorePort, agent.GetConfigurationIntValue("CoreServicesPort"));

                Guid channelId = agent.EnsureCoreChannel(ChannelType.Television, "Link One", null);
                Assert.Equal(channelId, agent.EnsureCoreChannel(ChannelType.Television, "Link One", null));
                Channel channel = agent.GetCoreChannelsInGroup(ChannelGroup.AllTvChannelsGroupId, false).Single(c => c.ChannelId == channelId);
                Assert.Equal("Link One", channel.DisplayName);
                // A channel made in a named group is also one of all TV channels.
                Guid grouped = agent.EnsureCoreChannel(ChannelType.Television, "Link Two", "Link Group");
                Assert.Contains(agent.GetCoreChannelsInGroup(ChannelGroup.AllTvChannelsGroupId, false), c => c.ChannelId == grouped);

                // The group list reads its criteria names from the hidden string table.
                var hidden = Assert.ThrowsAny<FaultException>(() => agent.GetAllCoreChannelGroups(ChannelType.Television, false));
                Assert.Contains("string table that holds it is not part of the source", hidden.Message);
            }
        }
    }
}
