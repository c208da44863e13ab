namespace BelveNo.ServiceImplementation.Rest
{
    /// <summary>
    /// Resembling REST verbs.
    /// </summary>
    public enum HttpVerb
    {
        /// <summary>
        /// HTTP GET.
        /// </summary>
        Get,
        /// <summary>
        /// HTTP POST.
        /// </summary>
        Post,
        /// <summary>
        /// HTTP PUT.
        /// </summary>
        Put,
        /// <summary>
        /// HTTP DELETE.
        /// </summary>
        Delete
    }
}
