namespace BelveNo.DataContracts.RestTranslators
{
    public static class RecordingTranslators
    {
        public static BelveNo.DataContracts.Recording ToBusinessEntity(Rest.Recording recording)
        {
            if (recording == null)
            {
                return null;
            }
            return new BelveNo.DataContracts.Recording()
            {
                RecordingId = recording.RecordingId,
                ScheduleId = recording.ScheduleId,
                RecordingFileName = recording.RecordingFileName,
                Title = recording.Title,
                SubTitle = recording.SubTitle,
                EpisodeNumberDisplay = recording.EpisodeNumberDisplay,
                ChannelDisplayName = recording.ChannelDisplayName,
                ProgramStartTime = recording.ProgramStartTime,
                ProgramStopTime = recording.ProgramStopTime,
                RecordingStartTime = recording.RecordingStartTime,
                RecordingStopTime = recording.RecordingStopTime,
                RecordingStartTimeUtc = recording.RecordingStartTime.ToUniversalTime(),
                RecordingStopTimeUtc = recording.RecordingStopTime.HasValue ? recording.RecordingStopTime.Value.ToUniversalTime() : (System.DateTime?)null,
                IsPartialRecording = recording.IsPartialRecording
            };
        }
    }
}
