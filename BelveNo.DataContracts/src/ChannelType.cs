namespace BelveNo.DataContracts
{
    /// <summary>
    /// Numbered like the recorder's ServiceType, so that one casts to the other.
    /// </summary>
    public enum ChannelType
    {
        Television = 0,
        Radio = 1
    }
}
