/*
 * Loads the channel groups of one channel type through an NHibernate criteria query, can narrow
 * them with a boolean property, and sorts them ascending on two properties, the first taking
 * precedence.
 */
using System.Collections.Generic;

using NHibernate;
using NHibernate.Criterion;
using BelveNo.BusinessEntities;
using ChannelGroup = BelveNo.BusinessEntities.ChannelGroup;
using BelveNo.DataContracts;

internal sealed partial class ChannelGroupQuery : ServiceBase
{
	public List<ChannelGroup> GetChannelGroups(ChannelType channelType, bool visibleOnly)
	{
		ICriteria criteria = this.GetSession().CreateCriteria<ChannelGroup>();
		if (visibleOnly)
		{
			// The visibility filter is added only on request; the type filter and ordering always
			// apply.
			criteria = criteria.Add(Restrictions.Eq(StringLookup.Get(-2013744232), true));
		}
		// The as cast gives null instead of throwing when the list NHibernate returns is not a
		// List<ChannelGroup>.
		return criteria
			.Add(Restrictions.Eq(StringLookup.Get(-2013747965), channelType))
			.AddOrder(Order.Asc(StringLookup.Get(-2013744241)))
			.AddOrder(Order.Asc(StringLookup.Get(-2013744196)))
			.List<ChannelGroup>() as List<ChannelGroup>;
	}
}
