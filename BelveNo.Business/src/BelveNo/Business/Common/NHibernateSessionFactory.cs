/*
 * Keeps one process-wide NHibernate session factory and its database dialect in a lazily created
 * singleton. Initialize must run before Factory, Dialect or OpenSession are used. It reads the
 * NHibernate configuration, adds the mappings from the assembly containing TableName and builds
 * the factory; later calls do nothing while a factory exists. Cleanup disposes the factory and
 * clears it, so Initialize can build a new one.
 */
using System.Reflection;
using BelveNo.Common.Logging;
using BelveNo.DataAccess;
using BelveNo.DataAccess.Dialects;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Engine;
using ISession = NHibernate.ISession;

namespace BelveNo.Business.Common
{
  public sealed class NHibernateSessionFactory
  {
    private ISessionFactory _factory = null;
    private DbDialect _dialect;

    public static ISessionFactory Factory
    {
      get { return Instance()._factory; }
    }

    public static DbDialect Dialect
    {
      get { return Instance()._dialect; }
    }

    public static ISession OpenSession()
    {
      return Instance()._factory.OpenSession();
    }

    public static void Initialize()
    {
      if (Instance()._factory == null)
      {
        Logger.ConfigureNHibernateLoggers();
        var cfg = new Configuration();
        cfg.Configure();
        cfg.AddAssembly(typeof(TableName).Assembly);
        Instance()._factory = cfg.BuildSessionFactory();
        // The factory's dialect is cast to IDbDialect to reach its DbDialect value, so the
        // configured dialect must implement IDbDialect or this throws InvalidCastException.
        Instance()._dialect = ((IDbDialect)((ISessionFactoryImplementor)Instance()._factory).Dialect).DbDialect;
      }
    }

    /// <summary>
    /// Cleanups the NHibernate session factory.
    /// </summary>
    /// <remarks>
    /// After cleanup the factory can not be used anymore except when it is initialized again.
    /// </remarks>
    public static void Cleanup()
    {
      if (Instance()._factory != null)
      {
        Instance()._factory.Dispose();
        // Setting the factory to null lets a later Initialize rebuild it. _dialect keeps its old
        // value.
        Instance()._factory = null;
      }
    }

    internal static NHibernateSessionFactory Instance()
    {
      return NHibernateSessionFactoryHolder.SharedInstance;
    }

    /// <summary>
    /// The holder's static constructor creates the single instance the first time Instance() is
    /// called.
    /// </summary>
    private sealed class NHibernateSessionFactoryHolder
    {
      internal static readonly NHibernateSessionFactory SharedInstance;

      static NHibernateSessionFactoryHolder()
      {
        SharedInstance = new NHibernateSessionFactory();
      }
    }
  }
}
