/*
 * Loads the first outbox mail when sorted ascending by a looked-up property, or null when the
 * outbox is empty.
 */
using NHibernate.Criterion;
using BelveNo.Common;
using BelveNo.BusinessEntities;

internal sealed partial class LatestOutboxLoader : ServiceBase
{
	public MailOutbox LatestMailOutbox()
	{
		return this.GetSession()
			.CreateCriteria<MailOutbox>()
			.AddOrder(Order.Asc(StringLookup.Get(-2013745015)))
			.SetMaxResults(1)
			.UniqueResult<MailOutbox>();
	}
}
