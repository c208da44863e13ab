using System;
using System.Collections.Generic;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;

internal sealed class GuideProgramApplier : ServiceBase
{
  public GuideProgramApplier(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Stores the program as a new one, or over the program of the same guide channel that starts at
  /// the same time, and indexes its words. With deleteOverlapping, the other programs of the
  /// channel that overlap it are deleted first.
  /// </summary>
  /// <returns>The id of the stored program.</returns>
  public Guid SaveGuideProgram(GuideProgram guideProgram, GuideSource guideSource, bool deleteOverlapping)
  {
    ISession session = GetSession();
    IList<GuideProgram> overlapping = session.CreateCriteria<GuideProgram>()
      .Add(Restrictions.Eq("GuideChannelId", guideProgram.GuideChannelId))
      .Add(Restrictions.Lt("StartTimeUtc", guideProgram.StopTimeUtc))
      .Add(Restrictions.Gt("StopTimeUtc", guideProgram.StartTimeUtc))
      .List<GuideProgram>();
    GuideProgram existing = overlapping.FirstOrDefault(p => p.StartTimeUtc == guideProgram.StartTimeUtc);
    if (deleteOverlapping)
    {
      foreach (GuideProgram other in overlapping.Where(p => p != existing))
      {
        session.Delete(other);
      }
    }
    if (existing == null)
    {
      existing = guideProgram;
      existing.GuideProgramId = Guid.NewGuid();
      if (existing.WordFragments == null)
      {
        existing.WordFragments = new List<WordFragment>();
      }
      session.Save(existing);
    }
    else
    {
      existing.Title = guideProgram.Title;
      existing.SubTitle = guideProgram.SubTitle;
      existing.Description = guideProgram.Description;
      existing.Category = guideProgram.Category;
      existing.Rating = guideProgram.Rating;
      existing.EpisodeNumberDisplay = guideProgram.EpisodeNumberDisplay;
      existing.StartTime = guideProgram.StartTime;
      existing.StopTime = guideProgram.StopTime;
      existing.StopTimeUtc = guideProgram.StopTimeUtc;
    }
    new GuideProgramWordIndexer(GetContext()).AssignWordFragments(existing);
    session.Flush();
    return existing.GuideProgramId;
  }
}
