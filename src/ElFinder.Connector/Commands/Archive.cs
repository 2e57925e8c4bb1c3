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
					if (CheckThumb(file)) files.Add(file);
				}

				if (Directory.Exists(file))
				   files.AddRange(GetListFiles(file));
			}

			List<string> hpack = new List<string>();

		   FileStream lias = File.Create(Path.Combine(path, fileName));
		   ZipOutputStream oZip = new ZipOutputStream(lias);
		   try
		   {
			   oZip.SetLevel(9);

				ZipEntry entpack;
				foreach (string relat in files)
				{
					file = relat;
					FileInfo filPack = new FileInfo(file);

					string relativaParent = filPack.DirectoryName.Replace(path, "").TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/') + "/";

					if (relativaParent.Length < 2)
					   relativaParent = "";

					if (!string.IsNullOrEmpty(relativaParent) && !hpack.Contains(relativaParent))
					{
						entpack = new ZipEntry(relativaParent);
						oZip.PutNextEntry(entpack);
						hpack.Add(relativaParent);
					}
					if (filPack.Name.Length == 0)
						continue;
						entpack = new ZipEntry(relativaParent + filPack.Name);
						oZip.PutNextEntry(entpack);


						FileStream teste = File.OpenRead(file);
						entpack.Size = teste.Length;
						teste.CopyTo(oZip);
						teste.Close();
				}
			}
			finally
			{
			  oZip.IsStreamOwner = true;
				oZip.Close();
				 lias.Close();
			}

		   Folder folder = new Folder(path);
			return new ActionCompletedResponse { cwd = folder.Cwd, cdc = folder.Contents, select = new[] { DirectoryUtils.Hash(Path.Combine(path, fileName)) } };
		}
		private bool CheckThumb(string filename)
		{
			return !Utils.FileUtils.isHidden(new FileInfo(filename));
		}


		// Lista de Diretório
		private IEnumerable<string> GetListFiles(string Dir)
		{
			List<string> lstFiles = new List<string>();
			bool dirEmpty = true;
			foreach (string file in Directory.GetFiles(Dir))
			{
				if (CheckThumb(file))
				{
					lstFiles.Add(file);
					dirEmpty = false;
				}
			}
			if (dirEmpty == true)
			{
				if (Directory.GetDirectories(Dir).Length == 0)
				{
					lstFiles.Add(Dir + Path.DirectorySeparatorChar);
				}
			}
			foreach (string dirs in Directory.GetDirectories(Dir))
			{
				foreach (string obj in GetListFiles(dirs))
				{
					if (CheckThumb(obj))
					{
						lstFiles.Add(obj);
					}
				}
			}
			return lstFiles;
		}
    }
}
