/*
 * Result describing a folder, its listed entries and the folder tree; property names serialize as
 * JSON keys.
 */
using System.Collections.Generic;

namespace ElFinder.Connector.Responses
{
    public class DirectoryResponse : Response
    {
        public override ContentType ContentType { get { return ContentType.Json; } }

        public object cwd { get; set; }

        public IEnumerable<object> cdc { get; set; }

        public object tree { get; set; }
    }
}
