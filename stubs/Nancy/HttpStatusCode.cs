// Stands in for Nancy's HttpStatusCode: only the codes the control module returns.
namespace Nancy
{
    public enum HttpStatusCode
    {
        NoContent = 204,
        NotModified = 304
    }
}
