using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.BusinessEntities;
using Recording = BelveNo.BusinessEntities.Recording;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

internal sealed class RecordingGroupsByDateQuery : ServiceBase
{
    public RecordingGroupsByDateQuery(ISessionContext context)
      : base(context)
    {
    }

    /// <summary>
    /// Groups the non-deleted recordings of the given type by calendar day of StartTime, using the
    /// database's year, month and day functions on the stored value. The newest day comes first.
    /// </summary>
    public List<RecordingGroup> GetRecordingGroupsByDate(ChannelType channelType)
    {
        // Select DateYear, DateMonth, DateDay, MAX(StartTime), Count(Id), Count(StopTime) from Recording where ChannelType = @channelType and IsDeleted = 'False' Group By DateYear, DateMonth, DateDay Order By Max(StartTime) Desc
        var records = GetSession()
            .CreateCriteria<Recording>()
            .Add(Restrictions.Eq("ChannelType", channelType))
            .Add(Restrictions.Eq("IsDeleted", false))
            .SetProjection(Projections.ProjectionList()
            .Add(Projections.GroupProperty(Projections.SqlFunction("year", NHibernate.NHibernateUtil.Int32, Projections.Property("StartTime"))), "Year") 
            .Add(Projections.GroupProperty(Projections.SqlFunction("month", NHibernate.NHibernateUtil.Int32, Projections.Property("StartTime"))), "Month") 
            .Add(Projections.GroupProperty(Projections.SqlFunction("day", NHibernate.NHibernateUtil.Int32, Projections.Property("StartTime"))), "Day") 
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
            // The day reaches the caller only through LatestProgramStartTime, the latest start in
            // the group. For example, starts at 14:00 and 21:00 on one day give one group carrying
            // 21:00. Unequal counts mean a recording lacks a stop time.
            results.Add(new RecordingGroup()
            {
                ChannelType = channelType,
                RecordingGroupMode = RecordingGroupMode.Date,
                LatestProgramStartTime = record.LatestProgramStartTime,
                RecordingsCount = record.RecordingsCount,
                IsRecording = (record.RecordingsCount != record.StopTimesCount) ? true : false,
            });
        }

        return results;
    }

    /// <summary>
    /// Year, Month and Day must stay here with alias-matching names, or AliasToBean cannot set the
    /// projected columns.
    /// </summary>
    private class GroupData
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public DateTime LatestProgramStartTime { get; set; }
        public int RecordingsCount { get; set; }
        public int StopTimesCount { get; set; }
    }
}
