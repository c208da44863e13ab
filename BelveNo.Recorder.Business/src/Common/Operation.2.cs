/*
 * Empty abstract base; its protected constructor allows creation only through subclasses.
 */
namespace BelveNo.Recorder.Business.Common
{
  internal abstract class Operation
  {
    protected Operation()
    {
    }
  }
}
