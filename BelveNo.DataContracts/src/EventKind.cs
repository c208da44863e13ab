namespace BelveNo.DataContracts
{
    public enum EventKind
    {
        ConfigurationChanged,
        ProgramsChanged,
        RecordingEnded,
        Startup,
        Standby,
        Simple,
        Schedule,
        Recording,
        Guide,
        Live,
        Alert,
        Upcoming,
        Suggestion,
        Timer,
        Notify,
        Retry,
        UpcomingSuggestions,
        Default
    }
}
