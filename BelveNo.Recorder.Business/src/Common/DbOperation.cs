/*
 * Marks operations that use the recorder database; it adds no members.
 */
namespace BelveNo.Recorder.Business.Common
{
  internal abstract class DbOperation : Operation
  {
    protected DbOperation()
    {
    }
  }
}
