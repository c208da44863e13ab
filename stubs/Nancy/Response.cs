// Stands in for Nancy's Response (the Nancy web framework is served by no registry here): only the
// members the control module sets.
using System;
using System.IO;

namespace Nancy
{
    public class Response
    {
        public HttpStatusCode StatusCode { get; set; }

        public string ContentType { get; set; }

        public Action<Stream> Contents { get; set; }
    }
}
