/*
 * Wraps NHibernate criteria queries that read recordings, pending renames, channels and channel
 * groups. Each class extends ServiceBase, takes an ISessionContext and runs its query on the
 * session from GetSession(). The two recording summary queries share one path: keep only
 * recordings that are not deleted, optionally order by StartTime, and project grouped columns with
 * RecordingByIdLoader.GroupedRecordingProjections. AliasToBean then maps each row to a
 * RecordingSummary, and RecordingSummaryFilter.CustomizeRecordingSummaries post-processes the
 * list.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using BelveNo.BusinessEntities;

#region BusinessEntities

#region Business Part

internal sealed class RecordingPendingRenameQuery : ServiceBase
{
	public RecordingPendingRenameQuery(ISessionContext context)
	  : base(context)
	{
	}

	public RecordingPendingRename FindPendingRename(Guid argRecordingId)
	{
		// UniqueResult returns null when the recording has no pending rename and throws if more
		// than one row matches, so the code assumes at most one row per RecordingId.
		return GetSession().CreateCriteria<RecordingPendingRename>()
					.Add(Restrictions.Eq("RecordingId", argRecordingId))
					.UniqueResult<RecordingPendingRename>();
	}
}

#endregion
#region Agent Part

internal sealed class ChannelRecordingSummaryQuery : ServiceBase
{
	public ChannelRecordingSummaryQuery(ISessionContext context)
	  : base(context)
	{
	}

	public List<BelveNo.DataContracts.RecordingSummary> FindRecordingSummaries(BelveNo.DataContracts.ChannelType argChannelType, string argRecordingFileName, bool calculateTimesInUtc)
	{
		// This overload defaults to descending order, so the summary with the latest StartTime
		// comes first.
		return FindRecordingSummaries(argChannelType, argRecordingFileName, calculateTimesInUtc, SortDirection.Descending);
	}

	public List<BelveNo.DataContracts.RecordingSummary> FindRecordingSummaries(BelveNo.DataContracts.ChannelType argChannelType, string argRecordingFileName, bool calculateTimesInUtc, SortDirection sortOrder)
	{
		// A recording must match the channel type and the file name, and must not be marked
		// deleted.
		ICriteria cri = GetSession().CreateCriteria<Recording>()
							.Add(Restrictions.Eq("ChannelType", argChannelType))
							.Add(Restrictions.Eq("IsDeleted", false))
							.Add(Restrictions.Eq("RecordingFileName", argRecordingFileName));

		// DontSort adds no ORDER BY, so the database decides the row order. Every value other than
		// Ascending and DontSort sorts descending.
		if (sortOrder != SortDirection.DontSort)
		{
			if (sortOrder == SortDirection.Ascending)
				cri = cri.AddOrder(Order.Asc("StartTime"));
			else
				cri = cri.AddOrder(Order.Desc("StartTime"));
		}

		// AliasToBean fills RecordingSummary properties by matching them to the projection
		// aliases. Renaming an alias or a property breaks that mapping.
		List<BelveNo.DataContracts.RecordingSummary> resultList = cri
						.SetProjection(RecordingByIdLoader.GroupedRecordingProjections())
						.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<BelveNo.DataContracts.RecordingSummary>())
						.List<BelveNo.DataContracts.RecordingSummary>() as List<BelveNo.DataContracts.RecordingSummary>;

		// The calculateTimesInUtc flag is passed to the filter unchanged.
		return RecordingSummaryFilter.CustomizeRecordingSummaries(resultList, calculateTimesInUtc);
	}
}

internal sealed class ChannelIdRecordingSummaryQuery : ServiceBase
{
	public ChannelIdRecordingSummaryQuery(ISessionContext context)
	  : base(context)
	{
	}

	/// <summary>
	/// List of Recording Summaries by GroupId.
	/// </summary>
	public List<BelveNo.DataContracts.RecordingSummary> FindRecordingSummaries(Guid argGroupId, bool calculateTimesInUtc)
	{
		// This overload also defaults to descending StartTime, the same as the channel-type query.
		return FindRecordingSummaries(argGroupId, calculateTimesInUtc, SortDirection.Descending);
	}

	/// <summary>
	/// List of Recording Summaries by GroupId.
	/// </summary>
	public List<BelveNo.DataContracts.RecordingSummary> FindRecordingSummaries(Guid argGroupId, bool calculateTimesInUtc, SortDirection sortOrder)
	{
		// Unlike the channel-type query, this one filters only on group id and the deleted flag.
		ICriteria cri = GetSession().CreateCriteria<Recording>()
							.Add(Restrictions.Eq("IsDeleted", false))
							.Add(Restrictions.Eq("GroupId", argGroupId));

		if (sortOrder != SortDirection.DontSort)
		{
			if (sortOrder == SortDirection.Ascending)
				cri = cri.AddOrder(Order.Asc("StartTime"));
			else
				cri = cri.AddOrder(Order.Desc("StartTime"));
		}

		var resultList = cri.SetProjection(RecordingByIdLoader.GroupedRecordingProjections())
						 .SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<BelveNo.DataContracts.RecordingSummary>())
						 .List<BelveNo.DataContracts.RecordingSummary>() as List<BelveNo.DataContracts.RecordingSummary>;

		return RecordingSummaryFilter.CustomizeRecordingSummaries(resultList, calculateTimesInUtc);
	}
}

internal sealed class ChannelByIdQuery : ServiceBase
{
	public ChannelByIdQuery(ISessionContext context)
	  : base(context)
	{
	}

	/// <summary>
	/// Get Channel object by Id
	/// </summary>
	public Channel GetChannel(Guid argChannelId)
	{
		// Get looks the channel up by primary key and returns null when no channel has that id.
		return GetSession().Get<Channel>(argChannelId);
	}
}

internal sealed class ChannelByTypeAndNumberQuery : ServiceBase
{
	public ChannelByTypeAndNumberQuery(ISessionContext context)
	  : base(context)
	{
	}

	/// <summary>
	/// Get Channel object by ChannelType and DvbServiceId
	/// </summary>
	public Channel FindChannel(BelveNo.DataContracts.ChannelType argChannelType, int argDvbServiceId)
	{
		// UniqueResult throws when more than one channel shares the type and DVB service id, so
		// each such pair is expected to be unique. It returns null when none match.
		return GetSession().CreateCriteria<Channel>()
			.Add(Restrictions.Eq("ChannelType", argChannelType))
			.Add(Restrictions.Eq("DvbServiceId", argDvbServiceId))
			.AddOrder(Order.Asc("SortOrder"))
			.UniqueResult<Channel>();
	}
}

internal sealed class ChannelGroupByNameQuery : ServiceBase
{
	public ChannelGroupByNameQuery(ISessionContext context)
	  : base(context)
	{
	}

	/// <summary>
	/// Get ChannelGroup object by GroupName and ChannelType
	/// </summary>
	public ChannelGroup FindChannelGroup(string argGroupName, BelveNo.DataContracts.ChannelType argChannelType)
	{
		// UniqueResult returns null when no group has this name and channel type, and throws on
		// duplicates.
		return GetSession().CreateCriteria<ChannelGroup>()
			.Add(Restrictions.Eq("GroupName", argGroupName))
			.Add(Restrictions.Eq("ChannelType", argChannelType))
			.UniqueResult<ChannelGroup>();
	}
}

#endregion

#endregion
