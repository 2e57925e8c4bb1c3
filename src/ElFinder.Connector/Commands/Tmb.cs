/*
 * Creates missing 50×50 PNG thumbnails for the images in the folder named by Current, at most
 * TmbsAtOnce per call, and returns their URLs. Each thumbnail in TmbDir is named by the hash of
 * the image's full path, so images that already have one are skipped. When the limit is reached,
 * tmb is set to true so the client calls again for the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ElFinder.Connector.Responses;
using ElFinder.Connector.Utils;
using ElFinder.Connector.Configuration;

namespace ElFinder.Connector.Commands
{
    public class Tmb : ICommand
    {
        public string Current { get; set; }


        public Tmb(string current)
        {
            this.Current = current;
        }


        public Response Execute()
        {
            string path = DirectoryUtils.GetRelativePathByHash(this.Current);
			ThumbnailResponse thumbnail = new ThumbnailResponse();
			thumbnail.current = this.Current;
			thumbnail.tmb = false;
			List<string> images = new List<string>();

			string listItemFormat = "'{0}' : '{1}'"; //hash: url

			DirectoryInfo directory = new DirectoryInfo(path);
		    string[] imagesTypes = "*.jpg,*.jpeg,*.png,*.gif,*.bmp".Split(",".ToCharArray());
            var filesInFolder = new List<FileInfo>(); 
            foreach (var type in imagesTypes)
            {
                filesInFolder.AddRange(directory.GetFiles(type));
            }

            // Counts only thumbnails that still have to be made; existing ones do not use up the
            // per-call limit.
            int i = 0;

            foreach (FileInfo fileInFolder in filesInFolder)
            {
                    string hash = DirectoryUtils.Hash(fileInFolder.FullName);
                    string tmbfile = Path.Combine(Configuration.Configuration.TmbDir, hash + ".png"); //generate file name
                    if (!File.Exists(tmbfile))
                    {
                        i++;
                        // With TmbsAtOnce set to 5, the sixth missing thumbnail sets tmb and stops
                        // the loop before anything is resized.
                        if (i > Configuration.Configuration.TmbsAtOnce)
                        {
                            thumbnail.tmb = true;
                            break;
                        }
                        Utils.ImageUtils.Resize(fileInFolder.FullName, tmbfile, 50, 50, System.Drawing.Imaging.ImageFormat.Png, true);
                        images.Add(string.Format(listItemFormat, hash, string.Format("{0}/{1}.png", Configuration.Configuration.TmbUrl, hash)));
                    }
            }

			if (images.Count > 0)
            {
			    // The doubled braces are literal braces, giving for example "{'h1' : 'url1','h2' :
			    // 'url2'}"; when nothing was generated, images stays null.
			    thumbnail.images = string.Format("{{{0}}}", string.Join(",", images.ToArray()));
            }
            
			return thumbnail;
        }
    }
}
