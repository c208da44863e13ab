namespace BelveNo.BusinessEntities
{
    public enum MailType
    {
        LogEntry,
        WarningOrError
    }
}
