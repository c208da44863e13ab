using System;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Tuning.Configuration;
using BelveNo.Recorder.CardProxy;

namespace BelveNo.Recorder.Business.Common
{
  /// <summary>
  /// Process-wide access point to one Funq container. Container must be assigned before any Get or
  /// TryGet call, or those calls throw.
  /// </summary>
  public class IoC
  {
    private IoC()
    {
    }

    private static IoC SingletonInstance
    {
      get
      {
        return Nested.instance;
      }
    }

    public static Funq.Container Container
    {
      get
      {
        return SingletonInstance._container;
      }
      set
      {
        SingletonInstance._container = value;
      }
    }

    private Funq.Container _container;

    /// <summary>
    /// Get the registered instance for the given service or make a new instance.
    /// </summary>
    public static T Get<T>() where T : class
    {
      // Unregistered types are created with their public parameterless constructor, so every call
      // returns a fresh instance that the container does not track.
      return SingletonInstance._container.TryResolve<T>() ?? Activator.CreateInstance<T>();
    }

    /// <summary>
    /// Get the registered instance for the given service or <c>null</c> if not registered.
    /// </summary>
    public static T TryGet<T>()
    {
      return SingletonInstance._container.TryResolve<T>();
    }

    /// <summary>
    /// Get the registered named instance for the given service.
    /// </summary>
    public static T Get<T>(string serviceName)
    {
      return SingletonInstance._container.ResolveNamed<T>(serviceName);
    }

    /// <summary>
    /// The nested holder delays creating the singleton until first use; the static constructor
    /// keeps that creation lazy.
    /// </summary>
    private class Nested
    {
      // Explicit static constructor to tell C# compiler
      // not to mark type as beforefieldinit
      static Nested() { }

      internal static readonly IoC instance = new IoC();
    }
  }
}
