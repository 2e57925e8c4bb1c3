/*
 * Tests only the Hidden attribute bit; a leading dot in the name does not count.
 */
using System.IO;

namespace ElFinder.Connector.Utils
{
    public static class FileUtils
    {
        public static bool isHidden(FileInfo file)
        {
            return (file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
        }
    }
}
