namespace BelveNo.Business.Common
{
  public static class BelveNoConstants
  {
    public const string SettingsGroupName = "BelveNo";
    public const string LogAlarmRecipient = "LogAlarmRecipient";
    public const string LogAlarmSender = "LogAlarmSender";
    public const string BelveNoHouseKeepingFileName = "BelveNo.housekeeping";
    public const string SchedulingQueryRunnerRemoveOldLogEntries = "DELETE FROM LogEntries WHERE LogTime < CURRENT_DATE - :DaysToKeepLogEntries";
    public const string SchedulingQueryRunnerRemoveOldRecordings = "DELETE FROM Recordings WHERE PendingDelete AND RecordingStartTime < CURRENT_DATE - :DaysToKeepDeletedRecording";
    public const string SchedulingQueryRunnerRemoveGuideProgramsWithMissingRecordings = "DELETE FROM RecordingsWatched WHERE RecordingId = :RecordingUserId";
  }
}
