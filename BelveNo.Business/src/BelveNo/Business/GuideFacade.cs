using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate.Criterion;
using GuideChannel = BelveNo.BusinessEntities.GuideChannel;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;

namespace BelveNo.Business
{
  /// <summary>
  /// Static entry point for the guide: each method works in its own UpdateSession, like the other
  /// facades.
  /// </summary>
  public static class GuideFacade
  {
    public static Guid AddChannel(string xmlTvId, string name, ChannelType channelType)
    {
      using (var t = new UpdateSession(true))
      {
        var id = new GuideChannelCreator(t).CreateGuideChannel(xmlTvId, name, channelType);
        t.Commit();
        return id;
      }
    }

    /// <summary>
    /// Deletes the guide channel and its programs, and detaches its channels from it.
    /// </summary>
    public static void DeleteChannel(Guid guideChannelId)
    {
      using (var t = new UpdateSession(true))
      {
        GuideChannel guideChannel = t.Session.Get<GuideChannel>(guideChannelId);
        if (guideChannel != null)
        {
          foreach (BelveNo.BusinessEntities.Channel channel in new GuideChannelQuery(t).GetChannelsForGuideChannel(guideChannelId))
          {
            channel.GuideChannelId = null;
          }
          DeletePrograms(t, Restrictions.Eq("GuideChannelId", guideChannelId));
          t.Session.Delete(guideChannel);
        }
        t.Commit();
      }
    }

    public static GuideChannel SaveChannel(GuideChannel channel)
    {
      using (var t = new UpdateSession(true))
      {
        var saved = new GuideChannelSaver2(t).SaveGuideChannel(channel);
        t.Commit();
        return saved;
      }
    }

    public static Guid EnsureChannel(string xmlTvId, string name, ChannelType channelType)
    {
      using (var t = new UpdateSession(true))
      {
        var id = new GuideChannelSaver(t).SaveGuideChannel(xmlTvId, name, channelType);
        t.Commit();
        return id;
      }
    }

    public static List<GuideChannel> GetAllChannels(ChannelType channelType)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideChannelRepository(t).GetChannelsByType(channelType);
      }
    }

    public static GuideChannel GetChannelByXmlTvId(string xmlTvId)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideChannelByIdReader(t).FindGuideChannel(xmlTvId);
      }
    }

    public static GuideChannel GetChannelByName(string name)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideChannelFinder(t).FindChannelByName(name);
      }
    }

    /// <returns>The id of the stored program.</returns>
    public static Guid ImportProgram(GuideProgram guideProgram, GuideSource source)
    {
      Guid id;
      using (var t = new UpdateSession(true))
      {
        id = new GuideProgramApplier(t).SaveGuideProgram(guideProgram, source, false);
        t.Commit();
      }
      IoC.Get<BelveNo.Business.Cache.IUpcomingCache>().Invalidate(Guid.Empty, false);
      return id;
    }

    public static void ImportPrograms(List<GuideProgram> guidePrograms, GuideSource source)
    {
      new GuideProgramUpdater().UpdatePrograms(guidePrograms, source);
    }

    public static GuideProgram GetProgramById(Guid guideProgramId)
    {
      using (var t = new UpdateSession(false))
      {
        return t.Session.Get<GuideProgram>(guideProgramId);
      }
    }

    public static List<GuideProgramSummary> GetChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideProgramSummaryQuery(t).GetProgramSummaries(guideChannelIds, lowerTime, upperTime);
      }
    }

    public static List<GuideProgramSummary> GetChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime)
    {
      return GetChannelsProgramsBetween(new[] { guideChannelId }, lowerTime, upperTime);
    }

    public static List<GuideProgram> GetFullChannelProgramsBetween(Guid guideChannelId, DateTime lowerTime, DateTime upperTime, bool includeCredits)
    {
      using (var t = new UpdateSession(false))
      {
        return new GuideProgramQuery(t).GetGuidePrograms(guideChannelId, lowerTime, upperTime, includeCredits);
      }
    }

    public static List<GuideProgram> GetFullChannelsProgramsBetween(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime, bool includeCredits)
    {
      var programs = new List<GuideProgram>();
      foreach (Guid guideChannelId in guideChannelIds)
      {
        programs.AddRange(GetFullChannelProgramsBetween(guideChannelId, lowerTime, upperTime, includeCredits));
      }
      return programs;
    }

    public static string[] GetAllCategories()
    {
      using (var t = new UpdateSession(false))
      {
        return t.Session.CreateCriteria<GuideProgram>()
          .Add(Restrictions.IsNotNull("Category"))
          .SetProjection(Projections.Distinct(Projections.Property("Category")))
          .AddOrder(Order.Asc("Category"))
          .List<string>().ToArray();
      }
    }

    /// <summary>
    /// Deletes the programs that ended before today.
    /// </summary>
    public static void DeleteOldPrograms()
    {
      using (var t = new UpdateSession(true))
      {
        DeletePrograms(t, Restrictions.Lt("StopTime", DateTime.Today));
        t.Commit();
      }
    }

    public static void DeleteAllPrograms()
    {
      using (var t = new UpdateSession(true))
      {
        DeletePrograms(t, null);
        t.Commit();
      }
      ResetCaches();
    }

    /// <summary>
    /// Clears the word and credit caches, which the import fills anew.
    /// </summary>
    public static void StartGuideImport()
    {
      using (var t = new UpdateSession(false))
      {
        new CacheClearer(t).ClearCaches();
      }
    }

    /// <summary>
    /// Resets the caches and tells the listeners that the programs changed.
    /// </summary>
    public static void EndGuideImport()
    {
      ResetCaches();
    }

    private static void DeletePrograms(UpdateSession t, ICriterion criterion)
    {
      var criteria = t.Session.CreateCriteria<GuideProgram>();
      if (criterion != null)
      {
        criteria.Add(criterion);
      }
      foreach (GuideProgram guideProgram in criteria.List<GuideProgram>())
      {
        t.Session.Delete(guideProgram);
      }
    }

    private static void ResetCaches()
    {
      using (var t = new UpdateSession(false))
      {
        new CacheInvalidator(t).ResetCaches();
      }
    }
  }
}
