namespace BelveNo.DataContracts
{
    public enum KeepUntilMode
    {
        UntilSpaceIsNeeded = 0,
        Forever = 1,
        NumberOfDays = 2,
        NumberOfEpisodes = 3
    }
}
