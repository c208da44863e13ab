/*
 * Saves each guide program in its own update session, committed on its own, so programs saved
 * before a failure stay committed.
 */
using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;
using BelveNo.DataContracts;
using BelveNo.DataAccess;

internal sealed class GuideProgramUpdater : ProcessorBase
{
    public void UpdatePrograms(List<GuideProgram> programs, GuideSource guideSource)
    {
      foreach (var guideProgram in programs)
      {
        using (var session = new UpdateSession(true))
        {
          new GuideProgramApplier(session).SaveGuideProgram(guideProgram, guideSource, false);
          session.Commit();
        }
      }

      // Runs once after the loop, even for an empty list.
      base.CacheProvider.Invalidate(Guid.Empty, false);
    }
}
