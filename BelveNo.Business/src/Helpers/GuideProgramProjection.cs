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

internal static class GuideProgramProjection
{
  /// <summary>
  /// Loads the details of the program that are not read with it.
  /// </summary>
  public static void Apply(ISession session, GuideProgram guideProgram)
  {
    NHibernateUtil.Initialize(guideProgram.WordFragments);
  }

  public static ProjectionList GetProjection()
  {
    return GuideProgramSummaryProjection();
  }

  /// <summary>
  /// The program's columns under the names of GuideProgramSummary.
  /// </summary>
  public static ProjectionList GuideProgramSummaryProjection()
  {
    ProjectionList projection = Projections.ProjectionList();
    foreach (string property in new[] { "GuideProgramId", "GuideChannelId", "Title", "SubTitle", "Category", "Rating", "EpisodeNumberDisplay", "StartTime", "StopTime", "StartTimeUtc" })
    {
      projection.Add(Projections.Property(property), property);
    }
    return projection;
  }
}
