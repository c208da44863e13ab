using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class GuideProgramTranslators
  {
    public static BelveNo.DataContracts.GuideProgram ToDataContract(BelveNo.BusinessEntities.GuideProgram guideProgram)
    {
      if (guideProgram == null)
      {
        return null;
      }
      return new BelveNo.DataContracts.GuideProgram()
      {
        GuideProgramId = guideProgram.GuideProgramId,
        GuideChannelId = guideProgram.GuideChannelId,
        Title = guideProgram.Title,
        SubTitle = guideProgram.SubTitle,
        Description = guideProgram.Description,
        Category = guideProgram.Category,
        Rating = guideProgram.Rating,
        EpisodeNumberDisplay = guideProgram.EpisodeNumberDisplay,
        StartTime = guideProgram.StartTime,
        StopTime = guideProgram.StopTime,
        StartTimeUtc = guideProgram.StartTimeUtc,
        StopTimeUtc = guideProgram.StopTimeUtc
      };
    }

    public static List<BelveNo.DataContracts.GuideProgram> ToDataContracts(IEnumerable<BelveNo.BusinessEntities.GuideProgram> guidePrograms)
    {
      return guidePrograms == null ? null : guidePrograms.Select(ToDataContract).ToList();
    }

    public static BelveNo.BusinessEntities.GuideProgram ToBusinessEntity(BelveNo.DataContracts.GuideProgram guideProgram)
    {
      if (guideProgram == null)
      {
        return null;
      }
      return new BelveNo.BusinessEntities.GuideProgram()
      {
        GuideProgramId = guideProgram.GuideProgramId,
        GuideChannelId = guideProgram.GuideChannelId,
        Title = guideProgram.Title,
        SubTitle = guideProgram.SubTitle,
        Description = guideProgram.Description,
        Category = guideProgram.Category,
        Rating = guideProgram.Rating,
        EpisodeNumberDisplay = guideProgram.EpisodeNumberDisplay,
        StartTime = guideProgram.StartTime,
        StopTime = guideProgram.StopTime,
        StartTimeUtc = guideProgram.StartTimeUtc,
        StopTimeUtc = guideProgram.StopTimeUtc,
        WordFragments = new List<BelveNo.BusinessEntities.WordFragment>()
      };
    }

    public static List<BelveNo.BusinessEntities.GuideProgram> ToBusinessEntities(IEnumerable<BelveNo.DataContracts.GuideProgram> guidePrograms)
    {
      return guidePrograms == null ? null : guidePrograms.Select(ToBusinessEntity).ToList();
    }
  }
}
