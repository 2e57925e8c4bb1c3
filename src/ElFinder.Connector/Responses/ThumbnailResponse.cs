/*
 * Carries the result of the tmb command, sent as JSON. It holds the folder hash, a hash-to-URL map
 * of new thumbnails and a flag that asks the client to call again. Each property is a plain
 * wrapper around its own backing field.
 */
namespace ElFinder.Connector.Responses
{
    /// <summary>
    /// This response is returned when the "tmb" command is run. If the response does not contain any other properties, 
    /// the client-side JavaScript will poll the command again until image thumbnailing is completed.
    /// </summary>
    public class ThumbnailResponse : Response
    {
        public override ContentType ContentType { get { return ContentType.Json; }}

        private string _current;

        /// <summary>
        /// A string containing the hash of the target directory containing the images that were thumbnailed.
        /// </summary>
        public string current
        {
            get { return _current; }
            set { _current = value; }
        }

        /// <summary>
        /// Typed as object; the tmb command stores a preformatted object-literal string here, or
        /// leaves it null when no thumbnail was made.
        /// </summary>
        private object _images;

        /// <summary>
        /// An object literal containing “hash” : “new thumbnail file URL” pairs
        /// </summary>
        public object images
        {
            get { return _images; }
            set { _images = value; }
        }

        /// <summary>
        /// Defaults to false, meaning every thumbnail in the folder exists after this pass.
        /// </summary>
        private bool _tmb;

        /// <summary>
        /// An indicator to the client-side JavaScript of more thumbnails that need to be generated during this pass.
        /// </summary>
        public bool tmb
        {
            get { return _tmb; }
            set { _tmb = value; }
        }
    }
}
