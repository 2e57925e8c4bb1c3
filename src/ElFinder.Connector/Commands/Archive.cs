/*
 * Builds a zip archive of the selected targets inside the folder given by Current and returns that
 * folder's refreshed listing with the new archive selected. Execute picks a file name that does
 * not collide with an existing file. It then collects visible files, walking directories through
 * GetListFiles, which also returns marker paths for empty folders. Finally it writes every file at
 * maximum compression, adding one folder entry per relative parent before the first file placed
 * under it.
 */
using ElFinder.Connector.Responses;
using ElFinder.Connector.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ElFinder.Connector.Commands
{
    public class Archive : ICommand
    {
        /// <summary>
        /// A hash of the destination folder in which the archive will be created.
        /// </summary>
        /// <remarks>
        /// This corresponds to the current folder upon which the user right clicked to generate the context menu by which they
		/// selected “create archive”.
        /// </remarks>
        public string Current { get; set; }

        /// <summary>
        /// A string matching one of the archivers.mimes supported archive types. The connector uses this value when generating an archive
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// An array of hashes of files and folders to be included in the archive.       
        /// </summary>
        /// <remarks>
        /// This would correspond to any files in the wd that the user had selected prior to fetching the context menu and choosing to 
        /// archive them.
        /// </remarks>
        public IEnumerable<string> Targets { get; set; }


        public Archive(string current, string type, string targets)
        {
            this.Current = current;
            this.Type = type;
            // An empty targets string still yields one empty element, so Targets is never empty.
            this.Targets = targets.Split(",".ToCharArray());
        }

        public Response Execute ()
		{
			string path = DirectoryUtils.GetRelativePathByHash(this.Current);
			string fileName = "";
			if (Targets.Count() == 1)
			{
				fileName = new DirectoryInfo(DirectoryUtils.GetFilePathByHash(Targets.First())).Name + ".zip";
			}
			else
			{
				fileName = "Archive1.zip";
			}
			string name = Path.GetFileNameWithoutExtension(fileName);
			// With a single target "Photos" the first name tried is "Photos.zip", then "Photos
			// (2).zip", "Photos (3).zip" and so on until no file with that name exists in the
			// destination folder.
			for (int number = 2; File.Exists(Path.Combine(path, fileName)); number++)
			{
				fileName = name + " (" + number + ").zip";
			}

			List<string> files = new List<string>();
			string file;
			foreach (string target in Targets)
			{
				file = DirectoryUtils.GetFilePathByHash(target);

				if (File.Exists(file))
				{
					if (IsVisible(file)) files.Add(file);
				}

				if (Directory.Exists(file))
				   files.AddRange(GetListFiles(file));
			}

			// Remembers which folder entries were already written, so each parent folder appears
			// only once in the archive.
			List<string> folderEntries = new List<string>();

		   FileStream archiveFile = File.Create(Path.Combine(path, fileName));
		   ZipOutputStream oZip = new ZipOutputStream(archiveFile);
		   try
		   {
			   oZip.SetLevel(9);

				ZipEntry entry;
				foreach (string filePath in files)
				{
					FileInfo fileInfo = new FileInfo(filePath);

					// With path "C:\root" and file "C:\root\docs\a.txt", DirectoryName
					// "C:\root\docs" becomes "\docs", then "docs", then "docs/"; a file directly
					// in path becomes "/".
					string relativeParent = fileInfo.DirectoryName.Replace(path, "").TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/') + "/";

					// A lone "/" means the file sits at the archive root, so no folder prefix or
					// folder entry is used.
					if (relativeParent.Length < 2)
					   relativeParent = "";

					if (!string.IsNullOrEmpty(relativeParent) && !folderEntries.Contains(relativeParent))
					{
						entry = new ZipEntry(relativeParent);
						oZip.PutNextEntry(entry);
						folderEntries.Add(relativeParent);
					}
					// Empty-folder markers from GetListFiles end in a separator, so their Name is
					// empty: only their folder entry is written and no file entry follows.
					if (fileInfo.Name.Length == 0)
						continue;
						entry = new ZipEntry(relativeParent + fileInfo.Name);
						oZip.PutNextEntry(entry);


						FileStream input = File.OpenRead(filePath);
						entry.Size = input.Length;
						input.CopyTo(oZip);
						input.Close();
				}
			}
			finally
			{
			  // Giving the zip stream ownership makes Close finish the archive and also close the
			  // underlying file stream.
			  oZip.IsStreamOwner = true;
				oZip.Close();
				 archiveFile.Close();
			}

		   // The listing is read after the archive file is closed, so it includes the new zip,
		   // whose hash is sent back as the selection.
		   Folder folder = new Folder(path);
			return new ActionCompletedResponse { cwd = folder.Cwd, cdc = folder.Contents, select = new[] { DirectoryUtils.Hash(Path.Combine(path, fileName)) } };
		}
		private bool IsVisible(string filename)
		{
			return !Utils.FileUtils.isHidden(new FileInfo(filename));
		}


		// Lista de Diretório
		private IEnumerable<string> GetListFiles(string directory)
		{
			// Returns visible files of the directory and all its subdirectories; a folder with no
			// visible files and no subdirectories is returned as its own path plus a trailing
			// separator, so Execute can store it as an empty folder entry.
			List<string> lstFiles = new List<string>();
			bool dirEmpty = true;
			foreach (string file in Directory.GetFiles(directory))
			{
				if (IsVisible(file))
				{
					lstFiles.Add(file);
					dirEmpty = false;
				}
			}
			if (dirEmpty == true)
			{
				if (Directory.GetDirectories(directory).Length == 0)
				{
					lstFiles.Add(directory + Path.DirectorySeparatorChar);
				}
			}
			foreach (string subDirectory in Directory.GetDirectories(directory))
			{
				// Items from the recursive call are passed through IsVisible again before they are
				// added.
				foreach (string item in GetListFiles(subDirectory))
				{
					if (IsVisible(item))
					{
						lstFiles.Add(item);
					}
				}
			}
			return lstFiles;
		}
    }
}
