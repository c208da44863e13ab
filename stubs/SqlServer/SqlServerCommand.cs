// Stand-in for a SQL Server command: runs on SQLite after rewriting the T-SQL forms that LINQ to
// SQL emits and SQLite lacks (TOP (n), CONVERT(type, value)).
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerCommand : DbCommand
    {
        private readonly SqliteCommand _inner;
        private SqlServerConnection _connection;
        private SqlServerTransaction _transaction;

        internal SqlServerCommand(SqlServerConnection connection, SqliteCommand inner)
        {
            _connection = connection;
            _inner = inner;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlServerConnection)value; _inner.Connection = _connection == null ? null : _connection.Inner; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set
            {
                // A committed transaction is no longer bound to the connection: later commands run without one.
                _transaction = (SqlServerTransaction)value;
                _inner.Transaction = _transaction == null || _transaction.Inner.Connection == null ? null : (SqliteTransaction)_transaction.Inner;
            }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            _inner.CommandText = Rewrite(this.CommandText);
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            _inner.CommandText = Rewrite(this.CommandText);
            return _inner.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            _inner.CommandText = Rewrite(this.CommandText);
            return _inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// "SELECT TOP (n) ..." becomes "SELECT ... LIMIT n" at the end of that select;
        /// "CONVERT(type, value)" becomes "CAST(value AS type)".
        /// </summary>
        public static string Rewrite(string sql)
        {
            int index;
            while ((index = sql.IndexOf("SELECT TOP (", StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                int open = index + 11;
                int close = FindClose(sql, open + 1);
                int end = FindClose(sql, close + 1);
                string count = sql.Substring(open + 1, close - open - 1);
                sql = sql.Substring(0, index + 6) + sql.Substring(close + 1, end - close - 1).TrimEnd() + " LIMIT " + count + sql.Substring(end);
            }
            while ((index = sql.IndexOf("CONVERT(", StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                int close = FindClose(sql, index + 8);
                int comma = sql.IndexOf(',', index);
                string type = sql.Substring(index + 8, comma - index - 8).Replace("(MAX)", String.Empty);
                sql = sql.Substring(0, index) + "CAST(" + sql.Substring(comma + 1, close - comma - 1).Trim() + " AS " + type + ")" + sql.Substring(close + 1);
            }
            return sql;
        }

        // The position of the ')' that closes the level the scan starts in, or the text's end.
        private static int FindClose(string sql, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && c == '(')
                {
                    depth++;
                }
                else if (!quoted && c == ')' && depth-- == 0)
                {
                    return i;
                }
            }
            return sql.Length;
        }
    }
}
