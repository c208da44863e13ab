using System;
using System.ServiceModel;
using BelveNo.CoreServices;
using BelveNo.ServiceAgents;
using Npgsql;
using Xunit;

namespace BelveNo.Core.Tests
{
    /// <summary>
    /// Runs the core host on a new database, and hands out WCF clients of its services.
    /// </summary>
    public sealed class CoreHostFixture : IDisposable
    {
        private const int Port = 49952;
        private readonly CoreHost _host = new CoreHost();

        public CoreHostFixture()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Database=postgres;Username=belveno"))
            {
                connection.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS belveno_tests", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE belveno_tests", connection).ExecuteNonQuery();
            }
            _host.Start(Port);
        }

        /// <summary>
        /// Runs SQL on the test database, for what no service sets or shows. Mono's WCF leaves an
        /// ambient transaction on the threads that open a host or call a client, so the connection
        /// must not enlist in it.
        /// </summary>
        public object Sql(string sql)
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Database=belveno_tests;Username=belveno;Enlist=false"))
            {
                connection.Open();
                return new NpgsqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Opened as the program's agents open their channels (ChannelOpener): Mono's listener can
        /// drop a connection that it accepts while it closes another session.
        /// </summary>
        public T Client<T>(string serviceName)
        {
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = Int32.MaxValue };
            var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://localhost:" + Port + "/BelveNo/" + serviceName));
            return ChannelOpener.Open(() => factory.CreateChannel());
        }

        public void Dispose()
        {
            _host.Stop();
        }
    }

    [CollectionDefinition("core host")]
    public class CoreHostCollection : ICollectionFixture<CoreHostFixture>
    {
    }
}
