/*
 * Turns guide programs that match a search expression into one ChannelProgram per program per
 * visible schedulable channel linked to that program's guide channel, with an optional filter by
 * channel type. The search uses one of two finders, picked by simpleExpression. Channel lookups
 * are cached per guide channel id for the length of one call.
 */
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

  public List<ChannelProgram> GetChannelPrograms(ChannelType? channelType, string expression, bool simpleExpression, bool includeProgramsInPast)
  {
    List<ChannelProgram> programs = new List<ChannelProgram>();
    // Caches channels by guide channel id, so a guide channel shared by many matching programs is
    // queried only once per call.
    Dictionary<Guid, List<Channel>> channelList = new Dictionary<Guid, List<Channel>>();

    // Find *all* programs that match the expression
    List<GuideProgramSummary> searchResults;
    if (simpleExpression)
    {
      searchResults = new SimpleGuideProgramFinder(GetContext()).FindGuideProgramsBySimpleSearchExpression(expression, includeProgramsInPast);
    }
    else
    {
      searchResults = new GuideProgramFinder(GetContext()).ListGuidePrograms(expression, includeProgramsInPast);
    }

    // Get the channels linked to each program
    foreach (GuideProgramSummary program in searchResults)
    {
      // The result is stored even when the list is empty, so a guide channel with no schedulable
      // channels is not queried again.
      if (!channelList.ContainsKey(program.GuideChannelId))
      {
        channelList[program.GuideChannelId] = new GuideChannelQuery(GetContext()).GetSchedulableChannelsForGuideChannel(program.GuideChannelId);
      }
      List<Channel> channels = channelList[program.GuideChannelId];

      // Add each program for each visible linked channel
      foreach (Channel channel in channels)
      {
        if (channel.VisibleInGuide)
        {
          // A null channelType accepts every type. Otherwise only channels of exactly that type
          // pass.
          if (!channelType.HasValue || channel.ChannelType == channelType.Value)
          {
            // Example: a program whose guide channel links to three visible channels of the wanted
            // type yields three entries. They carry the same program fields and differ only in
            // Channel. Output order follows the search results and then the channel order.
            ChannelProgram channelProgram = new ChannelProgram();
            channelProgram.Channel = ChannelTranslators.ToDataContract(channel);
            channelProgram.Category = program.Category;
            channelProgram.EpisodeNumber = program.EpisodeNumber;
            channelProgram.EpisodeNumberDisplay = program.EpisodeNumberDisplay;
            channelProgram.EpisodeNumberTotal = program.EpisodeNumberTotal;
            channelProgram.EpisodePart = program.EpisodePart;
            channelProgram.EpisodePartTotal = program.EpisodePartTotal;
            channelProgram.GuideProgramId = program.GuideProgramId;
            channelProgram.GuideProgramIntId = program.Id;
            channelProgram.IsPremiere = program.IsPremiere;
            channelProgram.IsRepeat = program.IsRepeat;
            channelProgram.Rating = program.Rating;
            channelProgram.SeriesNumber = program.SeriesNumber;
            channelProgram.StarRating = program.StarRating;
            channelProgram.StartTime = program.StartTime;
            channelProgram.StopTime = program.StopTime;
            channelProgram.SubTitle = program.SubTitle;
            channelProgram.Title = program.Title;
            channelProgram.Flags = program.Flags;
            programs.Add(channelProgram);
          }
        }
      }
    }

    return programs;
  }
} // end class
