/*
 * Maps paths to hashes and back. Hashing records each pair with CacheUtils. Lookup asks that cache
 * first, and otherwise rehashes candidate paths under the root until one matches, returning null
 * when none does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ElFinder.Connector.Utils
{
    public static class DirectoryUtils
    {
        public static string Hash(string path)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercase hex MD5 of the UTF-8 path text, 32 characters long; two spellings of
                // the same location hash differently.
                string hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(path))).Replace("-", "").ToLowerInvariant();
                CacheUtils.AddOrUpdateHashPath(hash, path);
                return hash;
            }
        }

        public static string GetFilePathByHash(string hash)
        {
            return Find(hash, Directory.EnumerateFileSystemEntries(Configuration.Configuration.RootPath, "*", SearchOption.AllDirectories));
        }

        public static string GetRelativePathByHash(string hash)
        {
            string root = Configuration.Configuration.RootPath;
            // Folder lookup covers the root itself plus directories only; file lookup covers every
            // entry below the root but not the root.
            return Find(hash, new[] { root }.Concat(Directory.EnumerateDirectories(root, "*", SearchOption.AllDirectories)));
        }

        private static string Find(string hash, IEnumerable<string> paths)
        {
            return CacheUtils.GetPathByHash(hash) ?? paths.FirstOrDefault(path => Hash(path) == hash);
        }
    }
}
