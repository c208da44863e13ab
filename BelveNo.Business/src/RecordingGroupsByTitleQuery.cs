using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using Recording = BelveNo.BusinessEntities.Recording;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

internal sealed class RecordingGroupsByTitleQuery : ServiceBase
{
    public RecordingGroupsByTitleQuery(ISessionContext context)
      : base(context)
    {
    }

    /// <summary>
    /// Builds one group per exact title from the non-deleted recordings of the given channel type,
    /// newest group first by its latest start time.
    /// </summary>
    public List<RecordingGroup> GetRecordingGroupsByTitle(ChannelType channelType)
    {
        // Select Title, MAX(StartTime), Count(Id), Count(StopTime) from Recording where ChannelType = @channelType and IsDeleted = 'False' Group By Title Order By Max(StartTime) Desc
        var records = GetSession()
            .CreateCriteria<Recording>()
            .Add(Restrictions.Eq("ChannelType", channelType))
            .Add(Restrictions.Eq("IsDeleted", false))
            .SetProjection(Projections.ProjectionList()
            .Add(Projections.GroupProperty("Title"), "Title")
            .Add(Projections.Max("StartTime"), "LatestProgramStartTime")
            .Add(Projections.Count("Id"), "RecordingsCount")
            .Add(Projections.Count("StopTime"), "StopTimesCount")
            )
            .AddOrder(Order.Desc(Projections.Max("StartTime")))
            .SetResultTransformer(Transformers.AliasToBean<GroupData>())
            .List<GroupData>();

        var results = new List<RecordingGroup>();
        foreach (var record in records)
        {
            // SQL COUNT skips nulls, so fewer stop times than recordings means some recording with
            // this title has no stop time. For example, 4 recordings with 3 stop times gives true.
            results.Add(new RecordingGroup()
            {
                RecordingGroupMode = RecordingGroupMode.ProgramTitle,
                ChannelType = channelType,
                ProgramTitle = record.Title,
                LatestProgramStartTime = record.LatestProgramStartTime,
                RecordingsCount = record.RecordingsCount,
                IsRecording = (record.RecordingsCount != record.StopTimesCount) ? true : false,
            });
        }

        return results;
    }

    /// <summary>
    /// Property names must match the projection aliases, because AliasToBean sets them by name.
    /// </summary>
    private class GroupData
    {
        public string Title { get; set; }
        public DateTime LatestProgramStartTime { get; set; }
        public int RecordingsCount { get; set; }
        public int StopTimesCount { get; set; }
    }
}
