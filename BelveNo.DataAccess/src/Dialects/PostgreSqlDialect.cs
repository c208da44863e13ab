using NHibernate.Dialect;

namespace BelveNo.DataAccess.Dialects
{
    public class PostgreSqlDialect : PostgreSQL83Dialect, IDbDialect
    {
        public DbDialect DbDialect
        {
            get { return DbDialect.PostgreSql; }
        }
    }
}
