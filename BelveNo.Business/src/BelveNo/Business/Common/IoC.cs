using Funq;

namespace BelveNo.Business.Common
{
  /// <summary>
  /// Inversion of Contol (IoC) container with singleton pattern implementation.
  /// </summary>
  public class IoC
  {
    /// <summary>
    /// Must be assigned through Container before any Get or TryGet call; otherwise these throw
    /// NullReferenceException.
    /// </summary>
    private Container _container = null;

    /// <summary>
    /// Gets or sets the contained Funq container.
    /// </summary>
    public static Container Container
    {
      get { return IoC.Instance._container; }
      set { IoC.Instance._container = value; }
    }

    /// <summary>
    /// Resolves the requested service type.
    /// </summary>
    /// <typeparam name="T">The type of service to return.</typeparam>
    /// <returns>An instance of the requested service.</returns>
    /// <remarks>Creates a new instance when the service is not registered.</remarks>
    public static T Get<T>() where T : class
    {
      // An unregistered type gets a fresh instance on every call, so cached state is not shared
      // between callers.
      T resolved = IoC.Instance._container.TryResolve<T>();
      if (resolved == null)
      {
        resolved = System.Activator.CreateInstance<T>();
      }
      return resolved;
    }

    /// <summary>
    /// Resolves the requested service type and returns null if it fails.
    /// </summary>
    /// <typeparam name="T">The type of service to return.</typeparam>
    /// <returns>An instance of the requested service.</returns>
    public static T TryGet<T>()
    {
      // Returns default(T), with no fallback creation, when nothing is registered.
      return IoC.Instance._container.TryResolve<T>();
    }

    /// <summary>
    /// Resolves the requested service type.
    /// </summary>
    /// <typeparam name="T">The type of service to return.</typeparam>
    /// <param name="serviceName">An optional service name.</param>
    /// <returns>An instance of the requested service.</returns>
    public static T Get<T>(string serviceName)
    {
      // Named registrations only, with no fallback.
      return IoC.Instance._container.ResolveNamed<T>(serviceName);
    }

    private static IoC Instance
    {
      get { return IoCInstanceHolder.SharedInstance; }
    }

    private sealed class IoCInstanceHolder
    {
      internal static readonly IoC SharedInstance;

      /// <summary>
      /// The CLR runs this static constructor once, on first access, and guards it against
      /// concurrent threads.
      /// </summary>
      static IoCInstanceHolder()
      {
        SharedInstance = new IoC();
      }
    }
  }
}
