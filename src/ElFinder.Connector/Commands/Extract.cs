/*
 * Unpacks the zip archive named by Target into the folder named by Current and returns that
 * folder's contents and tree. Each file entry's name is resolved to a full path under the base
 * folder, and entries whose resolved path lands outside it are skipped. Missing parent folders are
 * created, and existing files with the same name are overwritten through File.Create.
 */
using System;
using System.IO;
using ElFinder.Connector.Responses;
using ElFinder.Connector.Utils;
using ICSharpCode.SharpZipLib.Zip;

namespace ElFinder.Connector.Commands
{
	public class Extract : ICommand
	{
        public string Current { get; set; }
        public string Target { get; set; }


        public Extract(string current, string target)
        {
            this.Current = current;
            this.Target = target;
        }

		public Response Execute()
		{
			string path = DirectoryUtils.GetRelativePathByHash(this.Current);
            string target = DirectoryUtils.GetFilePathByHash(this.Target);

            string basePath = Path.GetFullPath(path);
            // The trailing separator keeps the prefix test exact: without it, base "C:\root" would
            // also accept "C:\root2\x.txt".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            using (ZipFile zipFile = new ZipFile(target))
            {
                foreach (ZipEntry entry in zipFile)
                {
                    // Directory entries are skipped because folders are created as needed from
                    // each file's parent path.
                    if (!entry.IsFile) continue;

                    string destination = Path.GetFullPath(Path.Combine(basePath, entry.Name));
                    if (!destination.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) continue;

                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    using (Stream input = zipFile.GetInputStream(entry))
                    using (FileStream output = File.Create(destination))
                    {
                        input.CopyTo(output);
                    }
                }
            }

            Folder folder = new Folder(path);
            return new DirectoryResponse { cwd = folder.Cwd, cdc = folder.Contents, tree = folder.Tree };
		}
	}
}
