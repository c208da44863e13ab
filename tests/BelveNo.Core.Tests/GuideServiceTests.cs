using System;
using System.Linq;
using System.ServiceModel;
using BelveNo.Business;
using BelveNo.DataContracts;
using BelveNo.ServiceContracts;
using Xunit;

namespace BelveNo.Core.Tests
{
    [Collection("core host")]
    public class GuideServiceTests : IDisposable
    {
        private readonly IGuideService _guide;

        public GuideServiceTests(CoreHostFixture host)
        {
            _guide = host.Client<IGuideService>("GuideService");
        }

        public void Dispose()
        {
            ((ICommunicationObject)_guide).Abort();
        }

        [Fact]
        public void AddedChannelIsListedAndFoundByName()
        {
            Guid id = _guide.AddChannel("one.example", "Channel One", ChannelType.Television);

            Assert.Contains(_guide.GetAllChannels(ChannelType.Television), c => c.GuideChannelId == id && c.XmlTvId == "one.example");
            Assert.Equal(id, _guide.GetChannelByName("Channel One").GuideChannelId);
            Assert.DoesNotContain(_guide.GetAllChannels(ChannelType.Radio), c => c.GuideChannelId == id);
        }

        [Fact]
        public void SavedChannelGetsAnIdAndKeepsItsChanges()
        {
            GuideChannel channel = _guide.SaveChannel(new GuideChannel { XmlTvId = "two.example", Name = "Two", ChannelType = ChannelType.Radio });
            channel.Name = "Two Renamed";
            _guide.SaveChannel(channel);

            Assert.NotEqual(Guid.Empty, channel.GuideChannelId);
            Assert.Equal(channel.GuideChannelId, _guide.GetChannelByName("Two Renamed").GuideChannelId);
        }

        [Fact]
        public void ImportedProgramsAreReadBackAndReplacedByStartTime()
        {
            Guid channelId = _guide.AddChannel("three.example", "Three", ChannelType.Television);
            DateTime start = DateTime.Today.AddDays(1).AddHours(20);
            Guid programId = _guide.ImportProgram(Program(channelId, start, "News", "Headlines"), GuideSource.XmlTv);
            _guide.ImportPrograms(new[] { Program(channelId, start, "News", "Late headlines"), Program(channelId, start.AddHours(1), "Film", null) }, GuideSource.XmlTv);

            GuideProgramSummary[] programs = _guide.GetChannelProgramsBetween(channelId, start.AddHours(-1), start.AddHours(3));
            Assert.Equal(new[] { "News", "Film" }, programs.Select(p => p.Title));
            Assert.Equal(programId, programs[0].GuideProgramId);
            Assert.Equal("Late headlines", _guide.GetProgramById(programId).SubTitle);
        }

        [Fact]
        public void GuideImportDeletesOnlyProgramsThatEndedBeforeToday()
        {
            Guid channelId = _guide.AddChannel("six.example", "Six", ChannelType.Television);
            _guide.StartGuideImport();
            Guid oldId = _guide.ImportProgram(Program(channelId, DateTime.Today.AddDays(-2), "Old", null), GuideSource.XmlTv);
            Guid newId = _guide.ImportProgram(Program(channelId, DateTime.Today.AddHours(1), "New", null), GuideSource.XmlTv);
            _guide.EndGuideImport();

            _guide.DeleteOldPrograms();

            Assert.Null(_guide.GetProgramById(oldId));
            Assert.Equal("New", _guide.GetProgramById(newId).Title);
        }

        [Fact]
        public void DeletedChannelTakesItsProgramsAlong()
        {
            Guid channelId = _guide.AddChannel("four.example", "Four", ChannelType.Television);
            DateTime start = DateTime.Today.AddDays(1).AddHours(8);
            Guid programId = _guide.ImportProgram(Program(channelId, start, "Morning", null), GuideSource.XmlTv);

            _guide.DeleteChannel(channelId);

            Assert.Null(_guide.GetChannelByName("Four"));
            Assert.Null(_guide.GetProgramById(programId));
        }

        [Fact]
        public void XmlTvLookupAndEnsureFailOnTheHiddenStringTable()
        {
            var error = Assert.ThrowsAny<NotSupportedException>(() => GuideFacade.GetChannelByXmlTvId("one.example"));
            Assert.Contains("string table that holds it is not part of the source", error.Message);
            Assert.ThrowsAny<FaultException>(() => _guide.EnsureChannel("five.example", "Five", ChannelType.Television));
            Assert.ThrowsAny<FaultException>(() => _guide.GetChannelByXmlTvId("one.example"));
        }

        private static GuideProgram Program(Guid guideChannelId, DateTime start, string title, string subTitle)
        {
            return new GuideProgram
            {
                GuideChannelId = guideChannelId,
                Title = title,
                SubTitle = subTitle,
                StartTime = start,
                StopTime = start.AddHours(1),
                StartTimeUtc = start.ToUniversalTime(),
                StopTimeUtc = start.AddHours(1).ToUniversalTime()
            };
        }
    }
}
