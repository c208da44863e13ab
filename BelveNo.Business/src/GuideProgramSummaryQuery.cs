/*
 * Gathers program summaries for several guide channels by running a GuideProgramReader per channel
 * over one shared time window.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

internal sealed class GuideProgramSummaryQuery : ServiceBase
{
  public GuideProgramSummaryQuery(ISessionContext context)
    : base(context)
  {
  }

  public List<GuideProgramSummary> GetProgramSummaries(Guid[] guideChannelIds, DateTime lowerTime, DateTime upperTime)
  {
    List<GuideProgramSummary> summaries = new List<GuideProgramSummary>();
    foreach (Guid guideChannelId in guideChannelIds)
    {
      // Results are appended in the order of the given ids; an empty array yields an empty list.
      summaries.AddRange(new GuideProgramReader(GetContext()).ReadProgramSummaries(guideChannelId, lowerTime, upperTime));
    }
    return summaries;
  }
}
