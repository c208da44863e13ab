using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.EntityTranslators;
using Channel = BelveNo.BusinessEntities.Channel;

internal sealed class ChannelProgramBuilder : ServiceBase
{
  public ChannelProgramBuilder(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// A null channelType means every channel type. Each matching program yields one entry per
  /// visible linked channel, so results can outnumber search hits.
  /// </summary>
  public List<ChannelProgram> GetChannelPrograms(ChannelType? channelType, string expression, bool simpleExpression, bool doStationUpdate)
  {
    List<ChannelProgram> programs = new List<ChannelProgram>();
    // Caches schedulable channels per guide channel so each guide channel is queried once, however
    // many programs it carries.
    Dictionary<Guid, List<Channel>> channelList = new Dictionary<Guid, List<Channel>>();

    // Find *all* programs that match the expression
    List<GuideProgramSummary> searchResults;
    // Simple expressions and full expressions go through different finders; both return the same
    // summary shape.
    if (simpleExpression)
    {
      searchResults = new SimpleGuideProgramFinder(GetContext()).FindGuideProgramsBySimpleSearchExpression(expression, doStationUpdate);
    }
    else
    {
      searchResults = new GuideProgramFinder(GetContext()).ListGuidePrograms(expression, doStationUpdate);
    }

    // Get the channels linked to each program
    foreach (GuideProgramSummary program in searchResults)
    {
      if (!channelList.ContainsKey(program.GuideChannelId))
      {
        channelList[program.GuideChannelId] = new GuideChannelQuery(GetContext()).GetSchedulableChannelsForGuideChannel(program.GuideChannelId);
      }
      List<Channel> channels = channelList[program.GuideChannelId];

      // Add each program for each visible linked channel
      foreach (Channel channel in channels)
      {
        // Channels hidden from the guide are skipped even when schedulable.
        if (channel.VisibleInGuide)
        {
          if (!channelType.HasValue || channel.ChannelType == channelType.Value)
          {
            ChannelProgram program_cgd = new ChannelProgram();
            program_cgd.Channel = ChannelTranslators.ToDataContract(channel);
            program_cgd.Category = program.Category;
            program_cgd.EpisodeNumber = program.EpisodeNumber;
            program_cgd.EpisodeNumberDisplay = program.EpisodeNumberDisplay;
            program_cgd.EpisodeNumberTotal = program.EpisodeNumberTotal;
            program_cgd.EpisodePart = program.EpisodePart;
            program_cgd.EpisodePartTotal = program.EpisodePartTotal;
            program_cgd.GuideProgramId = program.GuideProgramId;
            // GuideProgramIntId carries the summary's Id, while GuideProgramId carries its Guid.
            program_cgd.GuideProgramIntId = program.Id;
            program_cgd.IsPremiere = program.IsPremiere;
            program_cgd.IsRepeat = program.IsRepeat;
            program_cgd.Rating = program.Rating;
            program_cgd.SeriesNumber = program.SeriesNumber;
            program_cgd.StarRating = program.StarRating;
            program_cgd.StartTime = program.StartTime;
            program_cgd.StopTime = program.StopTime;
            program_cgd.SubTitle = program.SubTitle;
            program_cgd.Title = program.Title;
            program_cgd.Flags = program.Flags;
            programs.Add(program_cgd);
          }
        }
      }
    }

    return programs;
  }
} // end class
