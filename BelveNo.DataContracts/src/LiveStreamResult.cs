namespace BelveNo.DataContracts
{
    public enum LiveStreamResult
    {
        Success,
        ChannelTuneFailed,
        NoFreeCardFound,
        NoRetunePossible,
        IsScrambled,
        UnknownError
    }
}
