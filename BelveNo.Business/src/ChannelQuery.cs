/*
 * Lists the channels of one channel type, optionally only the visible ones. Results are sorted
 * ascending by two looked-up properties: the first decides the order and the second only breaks
 * ties.
 */
using System.Collections.Generic;

using NHibernate;
using NHibernate.Criterion;
using BelveNo.BusinessEntities;
using Channel = BelveNo.BusinessEntities.Channel;
using BelveNo.DataContracts;

internal sealed partial class ChannelQuery : ServiceBase
{
	public List<Channel> GetChannels(ChannelType channelType, bool visibleOnly)
	{
		ICriteria criteria = this.GetSession().CreateCriteria<Channel>();
		if (visibleOnly)
		{
			// When visibleOnly is false this filter is skipped, so hidden channels are returned
			// too.
			criteria = criteria.Add(Restrictions.Eq(StringLookup.Get(-2013744232), true));
		}
		return criteria
			.Add(Restrictions.Eq(StringLookup.Get(-2013747965), channelType))
			.AddOrder(Order.Asc(StringLookup.Get(-2013744241)))
			.AddOrder(Order.Asc(StringLookup.Get(-2013744212)))
			.List<Channel>() as List<Channel>;
	}
}
