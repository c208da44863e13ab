namespace BelveNo.DataAccess.Dialects
{
    /// <summary>
    /// Implemented by the NHibernate dialects the core runs on, so that code can tell them apart.
    /// </summary>
    public interface IDbDialect
    {
        DbDialect DbDialect { get; }
    }
}
