namespace BelveNo.DataContracts.RestTranslators
{
    public static class UpcomingProgramTranslators
    {
        public static BelveNo.DataContracts.UpcomingProgram ToBusinessEntity(Rest.UpcomingProgram program)
        {
            if (program == null)
            {
                return null;
            }
            return new BelveNo.DataContracts.UpcomingProgram()
            {
                UpcomingProgramId = program.UpcomingProgramId,
                ScheduleId = program.ScheduleId,
                GuideProgramId = program.GuideProgramId,
                Channel = ChannelTranslators.ToBusinessEntity(program.Channel),
                Title = program.Title,
                SubTitle = program.SubTitle,
                EpisodeNumberDisplay = program.EpisodeNumberDisplay,
                StartTime = program.StartTime,
                StopTime = program.StopTime,
                StartTimeUtc = program.StartTime.ToUniversalTime(),
                StopTimeUtc = program.StopTime.ToUniversalTime(),
                PreRecordSeconds = program.PreRecordSeconds,
                PostRecordSeconds = program.PostRecordSeconds,
                IsCancelled = program.IsCancelled
            };
        }

        public static Rest.UpcomingProgram ToDataContract(BelveNo.DataContracts.UpcomingProgram program)
        {
            if (program == null)
            {
                return null;
            }
            return new Rest.UpcomingProgram()
            {
                UpcomingProgramId = program.UpcomingProgramId,
                ScheduleId = program.ScheduleId,
                GuideProgramId = program.GuideProgramId,
                Channel = ChannelTranslators.ToDataContract(program.Channel),
                Title = program.Title,
                SubTitle = program.SubTitle,
                EpisodeNumberDisplay = program.EpisodeNumberDisplay,
                StartTime = program.StartTime,
                StopTime = program.StopTime,
                PreRecordSeconds = program.PreRecordSeconds,
                PostRecordSeconds = program.PostRecordSeconds,
                IsCancelled = program.IsCancelled
            };
        }
    }
}
