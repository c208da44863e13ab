/*
 * Empty abstract base types; DbOperation extends Operation and adds no members or state.
 */
namespace BelveNo.Recorder.Business.Common
{
    internal abstract class Operation
    {
        protected Operation()
        {
        }
    }

    internal abstract class DbOperation : Operation
    {
        protected DbOperation()
            : base()
        {
        }
    }
}
