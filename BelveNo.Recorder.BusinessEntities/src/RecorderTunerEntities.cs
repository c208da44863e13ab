using System;
using System.Configuration;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using SqlServer;

namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// The recorder's database, opened from the "RecorderTunerEntities" connection string. With
    /// useTransaction the work runs in one transaction that CommitTransaction commits.
    /// </summary>
    public class RecorderTunerEntities : DataContext
    {
        private static readonly MappingSource _mappingSource = new AttributeMappingSource();
        private static bool _schemaChecked;
        private readonly System.Data.Common.DbConnection _connection;

        public RecorderTunerEntities()
            : this(false)
        {
        }

        public RecorderTunerEntities(bool useTransaction)
            : base(OpenConnection(), _mappingSource)
        {
            _connection = this.Connection;
            if (useTransaction)
            {
                this.Transaction = this.Connection.BeginTransaction();
            }
        }

        private static SqlServerConnection OpenConnection()
        {
            var connection = new SqlServerConnection(ConfigurationManager.ConnectionStrings["RecorderTunerEntities"].ConnectionString);
            connection.Open();
            lock (_mappingSource)
            {
                if (!_schemaChecked)
                {
                    using (var command = connection.CreateCommand())
                    {
                        // A new database file has no tables yet: create them from the schema file.
                        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                        if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                        {
                            command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RecorderTunerEntities.sql"));
                            command.ExecuteNonQuery();
                        }
                    }
                    _schemaChecked = true;
                }
            }
            return connection;
        }

        public void CommitTransaction()
        {
            this.Transaction.Commit();
        }

        public Table<Card> Cards { get { return GetTable<Card>(); } }

        public Table<CardSetting> CardSettings { get { return GetTable<CardSetting>(); } }

        public Table<CardService> CardServices { get { return GetTable<CardService>(); } }

        public Table<Service> Services { get { return GetTable<Service>(); } }

        public Table<AtscTuning> AtscTunings { get { return GetTable<AtscTuning>(); } }

        public Table<DvbCTuning> DvbCTunings { get { return GetTable<DvbCTuning>(); } }

        public Table<DvbSTuning> DvbSTunings { get { return GetTable<DvbSTuning>(); } }

        public Table<DvbTTuning> DvbTTunings { get { return GetTable<DvbTTuning>(); } }

        public Table<ServiceChannelLink> ServiceChannelLinks { get { return GetTable<ServiceChannelLink>(); } }

        public Table<Satellite> Satellites { get { return GetTable<Satellite>(); } }

        public Table<Configuration> Configurations { get { return GetTable<Configuration>(); } }

        public Table<EpgChecksum> EpgChecksums { get { return GetTable<EpgChecksum>(); } }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _connection.Dispose();
            }
        }
    }
}
