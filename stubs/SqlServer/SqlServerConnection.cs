// Stand-in for a SQL Server connection (SQL Server cannot be had here): every command goes to a
// SQLite database through Mono.Data.Sqlite. LINQ to SQL picks its SQL dialect from ServerVersion.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerConnection : DbConnection
    {
        internal readonly SqliteConnection Inner;

        public SqlServerConnection(string connectionString)
        {
            // Enlist=N: SQLite would otherwise join the ambient transaction (which Mono's WCF leaves
            // open) and commit nothing until it completes.
            this.Inner = new SqliteConnection(connectionString + ";Enlist=N");
        }

        public override string ConnectionString
        {
            get { return this.Inner.ConnectionString; }
            set { this.Inner.ConnectionString = value; }
        }

        public override string Database { get { return this.Inner.Database; } }

        public override string DataSource { get { return this.Inner.DataSource; } }

        // SQL Server 2005: LINQ to SQL pages with ROW_NUMBER(), which SQLite has too.
        public override string ServerVersion { get { return "09.00.5000"; } }

        public override ConnectionState State { get { return this.Inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            this.Inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            this.Inner.Open();
        }

        public override void Close()
        {
            this.Inner.Close();
        }

        // SQLite takes part in no distributed transaction: an ambient one is not joined; the code's
        // own transactions are local ones.
        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlServerTransaction(this, this.Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand(this, this.Inner.CreateCommand());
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
