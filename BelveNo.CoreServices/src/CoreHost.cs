using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using BelveNo.Business.Cache;
using BelveNo.Business.Common;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.Business.WorkerThreads;
using BelveNo.DataAccess;
using BelveNo.ServiceContracts;
using BelveNo.StreamingServer.ServiceContracts;
using NHibernate.Tool.hbm2ddl;

namespace BelveNo.CoreServices
{
    /// <summary>
    /// Hosts the core services: the database, the caches, the WCF services at
    /// net.tcp://host:port/BelveNo/, and the post-processing thread.
    /// </summary>
    public class CoreHost
    {
        private readonly NetTcpBinding _binding = CreateBinding();
        private ServiceHost _host;
        private PostProcessingThread _postProcessingThread;

        public static int ConfiguredPort
        {
            get { return Int32.Parse(ConfigurationManager.AppSettings["CoreServicesPort"] ?? "49942"); }
        }

        public void Start(int port)
        {
            NHibernateSessionFactory.Initialize();
            CreateSchema();

            var container = new Funq.Container();
            container.Register<IUpcomingCache>(c => new UpcomingCache());
            container.Register<IWordFragmentsCache>(c => new WordFragmentsCache());
            container.Register<ICreditsCache>(c => new CreditsCache());
            IoC.Container = container;
            RecorderTunerManager.TcpPort = port;

            string baseUrl = "net.tcp://localhost:" + port + "/BelveNo/";
            _host = new ServiceHost(new CoreService(new ManualResetEvent(false)));
            AddEndpoint(typeof(IGuideService), baseUrl, "GuideService");
            AddEndpoint(typeof(ILogService), baseUrl, "LogService");
            AddEndpoint(typeof(IStreamingService), baseUrl, "StreamingService");
            AddEndpoint(typeof(ISchedulerService), baseUrl, "SchedulerService");
            _host.Open();
            // Connects to the recorder tuners of the active plugin services.
            RecorderTunerManager.Refresh();

            _postProcessingThread = new PostProcessingThread();
            _postProcessingThread.Start();
        }

        public void Stop()
        {
            if (_postProcessingThread != null)
            {
                _postProcessingThread.Stop(true);
            }
            if (_host != null)
            {
                _host.Close();
            }
            NHibernateSessionFactory.Cleanup();
        }

        /// <summary>
        /// Creates the tables and columns of the mappings that the database lacks.
        /// </summary>
        private static void CreateSchema()
        {
            var cfg = new NHibernate.Cfg.Configuration();
            cfg.Configure();
            cfg.AddAssembly(typeof(TableName).Assembly);
            new SchemaUpdate(cfg).Execute(false, true);
            Npgsql.NpgsqlConnection.ClearAllPools();
        }

        private static NetTcpBinding CreateBinding()
        {
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = Int32.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            return binding;
        }

        /// <summary>
        /// All endpoints listen at the base URL, so that they share one listener.
        /// </summary>
        private void AddEndpoint(Type contract, string baseUrl, string name)
        {
            _host.AddServiceEndpoint(contract, _binding, baseUrl + name, new Uri(baseUrl));
        }
    }
}
