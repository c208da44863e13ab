namespace BelveNo.ServiceImplementation
{
  /// <summary>
  /// Base of the core's WCF services.
  /// </summary>
  public abstract class ServiceBase
  {
  }
}
