/*
 * Result of a completed action; property names are serialized as the JSON keys unchanged.
 */
using System.Collections.Generic;

namespace ElFinder.Connector.Responses
{
    public class ActionCompletedResponse : Response
    {
        public override ContentType ContentType { get { return ContentType.Json; } }

        public object cwd { get; set; }

        public IEnumerable<object> cdc { get; set; }

        /// <summary>
        /// Hashes of the entries to select, such as a newly created archive.
        /// </summary>
        public IEnumerable<string> select { get; set; }
    }
}
