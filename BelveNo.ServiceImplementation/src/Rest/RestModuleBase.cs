using BelveNo.ServiceContracts;

namespace BelveNo.ServiceImplementation.Rest
{
  /// <summary>
  /// Base of the REST modules: each forwards its calls to the service it is given.
  /// </summary>
  public abstract class RestModuleBase
  {
    protected IControlService _service;
  }
}
