/*
 * Fetches the one GuideChannel whose looked-up property equals the given id through an NHibernate
 * criteria query.
 */
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using NHibernate.Criterion;

internal sealed class GuideChannelByIdReader : ServiceBase
{
  public GuideChannelByIdReader(ISessionContext context)
    : base(context)
  {
  }

  public GuideChannel FindGuideChannel(string guideChannelId)
  {
    return GetSession().CreateCriteria<GuideChannel>()
      .Add(Restrictions.Eq(StringLookup.Get(-2013743918), guideChannelId))
      .UniqueResult<GuideChannel>();
  }
}
