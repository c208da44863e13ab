namespace BelveNo.DataContracts
{
    public enum ChannelLiveState
    {
        Tunable,
        NotTunable,
        NoFreeCard
    }
}
