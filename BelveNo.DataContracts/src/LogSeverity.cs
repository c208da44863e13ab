namespace BelveNo.DataContracts
{
    public enum LogSeverity
    {
        Information = 0,
        Error = 2,
        Fatal = 3
    }
}
