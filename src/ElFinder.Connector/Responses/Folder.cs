/*
 * Builds the dictionaries a folder response sends: the current folder, its visible entries, and
 * the whole directory tree from the configured root. Every entry's hash goes through
 * DirectoryUtils.Hash, which also records the hash-to-path pair. Building a Folder therefore makes
 * those hashes resolvable later.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ElFinder.Connector.Utils;

namespace ElFinder.Connector.Responses
{
    public class Folder
    {
        public Dictionary<string, object> Cwd { get; private set; }

        public List<Dictionary<string, object>> Contents { get; private set; }

        public Dictionary<string, object> Tree { get; private set; }

        public Folder(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            DirectoryInfo root = new DirectoryInfo(Configuration.Configuration.RootPath);
            this.Cwd = Entry(directory);
            // Assumes path lies under the root. The root prefix is cut off and the root's name is
            // put in front, so root C:\data\files and folder C:\data\files\a\b give files\a\b.
            this.Cwd["rel"] = root.Name + directory.FullName.Substring(root.FullName.Length);
            // Only the Hidden attribute excludes an entry; files and folders both pass through
            // Entry.
            this.Contents = directory.GetFileSystemInfos().Where(entry => !FileUtils.isHidden(new FileInfo(entry.FullName))).Select(Entry).ToList();
            this.Tree = Branch(root);
        }

        private static bool Writable(FileSystemInfo entry)
        {
            return (entry.Attributes & FileAttributes.ReadOnly) == 0;
        }

        private static Dictionary<string, object> Entry(FileSystemInfo entry)
        {
            FileInfo file = entry as FileInfo;
            // Directories report size 0 and mime "directory"; write and rm both follow the
            // ReadOnly attribute.
            return new Dictionary<string, object>
            {
                { "name", entry.Name },
                { "hash", DirectoryUtils.Hash(entry.FullName) },
                { "mime", file == null ? "directory" : MimeMapping.GetMimeMapping(file.Name) },
                { "date", entry.LastWriteTime.ToString() },
                { "size", file == null ? 0 : file.Length },
                { "read", true },
                { "write", Writable(entry) },
                { "rm", Writable(entry) }
            };
        }

        /// <summary>
        /// Recurses into every subdirectory with no hidden filter, so the whole tree under the root
        /// is walked and hashed on each call.
        /// </summary>
        private static Dictionary<string, object> Branch(DirectoryInfo directory)
        {
            return new Dictionary<string, object>
            {
                { "hash", DirectoryUtils.Hash(directory.FullName) },
                { "name", directory.Name },
                { "read", true },
                { "write", Writable(directory) },
                { "dirs", directory.GetDirectories().Select(Branch).ToList() }
            };
        }
    }
}
