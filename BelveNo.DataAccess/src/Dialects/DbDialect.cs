namespace BelveNo.DataAccess.Dialects
{
    public enum DbDialect
    {
        PostgreSql
    }
}
