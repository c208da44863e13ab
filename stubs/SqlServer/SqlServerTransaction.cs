// Stand-in for a SQL Server transaction: wraps the SQLite transaction of the stand-in connection.
using System.Data;
using System.Data.Common;

namespace SqlServer
{
    public class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection _connection;
        internal readonly DbTransaction Inner;

        internal SqlServerTransaction(SqlServerConnection connection, DbTransaction inner)
        {
            _connection = connection;
            this.Inner = inner;
        }

        protected override DbConnection DbConnection { get { return _connection; } }

        public override IsolationLevel IsolationLevel { get { return this.Inner.IsolationLevel; } }

        public override void Commit()
        {
            this.Inner.Commit();
        }

        public override void Rollback()
        {
            this.Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
