namespace BelveNo.DataContracts
{
    public enum RecordingGroupMode
    {
        GroupByChannel,
        GroupByRecordingDay,
        GroupBySchedule,
        GroupByProgramTitle,
        GroupByCategory,
        Channel = GroupByChannel,
        Date = GroupByRecordingDay,
        Schedule = GroupBySchedule,
        ProgramTitle = GroupByProgramTitle,
        Category = GroupByCategory
    }
}
