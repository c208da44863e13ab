using System;
using System.Collections.Generic;

namespace BelveNo.ServiceImplementation.Rest
{
    /// <summary>
    /// Gets all meta data for a rest route.
    /// </summary>
    public class RestRouteMetaData
    {
        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>The method.</value>
        public HttpVerb Method { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the query params.
        /// </summary>
        /// <value>The query params.</value>
        public string QueryParams { get; set; }

        /// <summary>
        /// Gets or sets the variable route part of the uri
        /// This is the part that is of type "string" not typeof(string)
        /// </summary>
        public IList<RestArgument> UriArguments { get; set; }

        /// <summary>
        /// Gets or sets the type of the post data
        /// </summary>
        /// <value>type of the post data</value>
        public Type PostType { get; set; }

        /// <summary>
        /// Gets or sets the description of this route
        /// </summary>
        /// <value>The description</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the summary of the route
        /// </summary>
        /// <value>The summary</value>
        public string Summary { get; set; }

        /// <summary>
        /// Gets or sets the post description.
        /// </summary>
        /// <value>The post description.</value>
        public string PostDescription { get; set; }


        /// <summary>
        /// Gets or sets the returns.
        /// </summary>
        /// <value>The returns.</value>
        public string Returns { get; set; }

        /// <summary>
        /// Gets or sets the type of the return.
        /// </summary>
        /// <value>The type of the return.</value>
        public Type ReturnType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deprecated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is deprecated; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeprecated { get; set; }

        /// <summary>
        /// Gets rest path variables
        /// </summary>
        public class RestArgument
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            public Type Type { get; set; }

            /// <summary>
            /// Gets or sets the description.
            /// </summary>
            /// <value>The description.</value>
            public string Description { get; set; }

            /// <summary>
            /// Gets or sets an example for the JSON property.
            /// </summary>
            /// <value>
            /// A JSON example.
            /// </value>
            public string JsonExample { get; set; }
        }
    }
}
