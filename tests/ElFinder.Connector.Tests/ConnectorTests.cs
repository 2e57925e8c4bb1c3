/*
 * Exercises hash lookup and the archive, extract and thumbnail commands against real folders under
 * the configured root. Each test gets a fresh instance, so the constructor empties the root and
 * thumbnail folders first. Tests then build files, pass hashes as the client would, and check both
 * the file system and the response objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using ElFinder.Connector.Commands;
using ElFinder.Connector.Responses;
using ElFinder.Connector.Utils;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace ElFinder.Connector.Tests
{
    public class ConnectorTests
    {
        private readonly string root;

        public ConnectorTests()
        {
            // Reading RootPath or TmbDir creates the folder first, so Delete always finds it; the
            // third read recreates an empty root.
            Directory.Delete(Configuration.Configuration.RootPath, true);
            Directory.Delete(Configuration.Configuration.TmbDir, true);
            this.root = Configuration.Configuration.RootPath;
        }

        [Fact]
        public void LookupResolvesHashesUnderTheRoot()
        {
            string file = Path.Combine(this.root, "a", "b", "f.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "f");

            Assert.Equal(file, DirectoryUtils.GetFilePathByHash(DirectoryUtils.Hash(file)));
            Assert.Equal(this.root, DirectoryUtils.GetRelativePathByHash(DirectoryUtils.Hash(this.root)));
            // No path hashes to a four-character string, so the scan finds nothing and returns
            // null.
            Assert.Null(DirectoryUtils.GetFilePathByHash("0123"));
        }

        [Fact]
        public void ArchiveZipsTheTargetsIntoTheCurrentFolder()
        {
            string docs = Path.Combine(this.root, "docs");
            string beside = Path.Combine(this.root, "b.txt");
            Directory.CreateDirectory(Path.Combine(docs, "empty"));
            File.WriteAllText(Path.Combine(docs, "a.txt"), "a");
            File.WriteAllText(Path.Combine(docs, ".hidden"), "h");
            File.WriteAllText(beside, "b");
            string current = DirectoryUtils.Hash(this.root);
            // Targets are joined with commas, the same shape the handler passes on from repeated
            // targets[] values.
            string targets = DirectoryUtils.Hash(docs) + "," + DirectoryUtils.Hash(beside);

            ActionCompletedResponse response = (ActionCompletedResponse)new Archive(current, "zip", targets).Execute();

            // Several targets produce Archive1.zip in the current folder.
            string zip = Path.Combine(this.root, "Archive1.zip");
            using (ZipFile file = new ZipFile(zip))
            {
                // The ordinal sort fixes the order. Folders appear with a trailing slash,
                // including the empty one. The file beside docs sits at the top level, and .hidden
                // is left out.
                Assert.Equal(new[] { "b.txt", "docs/", "docs/a.txt", "docs/empty/" }, file.Cast<ZipEntry>().Select(entry => entry.Name).OrderBy(name => name, StringComparer.Ordinal));
            }
            Assert.Equal(DirectoryUtils.Hash(zip), response.select.Single());
            // The new archive is both selected and listed among the current folder's entries.
            Assert.Contains(response.cdc, entry => ((Dictionary<string, object>)entry)["hash"].Equals(response.select.Single()));
            // A single target names the archive after itself.
            new Archive(current, "zip", DirectoryUtils.Hash(docs)).Execute();
            Assert.True(File.Exists(Path.Combine(this.root, "docs.zip")));
            // Archive1.zip already exists, so repeating the multi-target call gets the suffix (2).
            Assert.Equal(DirectoryUtils.Hash(Path.Combine(this.root, "Archive1 (2).zip")), ((ActionCompletedResponse)new Archive(current, "zip", targets).Execute()).select.Single());
        }

        [Fact]
        public void ExtractUnpacksIntoTheCurrentFolderOnly()
        {
            string folder = Path.Combine(this.root, "x");
            string zip = Path.Combine(folder, "z.zip");
            Directory.CreateDirectory(folder);
            using (ZipOutputStream output = new ZipOutputStream(File.Create(zip)))
            {
                // Each entry holds the single byte 65, so extracted files read as "A"; the second
                // name points above the folder.
                foreach (string name in new[] { "sub/a.txt", "../evil.txt" })
                {
                    output.PutNextEntry(new ZipEntry(name));
                    output.Write(new byte[] { 65 }, 0, 1);
                }
            }

            DirectoryResponse response = (DirectoryResponse)new Extract(DirectoryUtils.Hash(folder), DirectoryUtils.Hash(zip)).Execute();

            Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "sub", "a.txt")));
            // Nothing may be written to the parent of the current folder.
            Assert.False(File.Exists(Path.Combine(this.root, "evil.txt")));
            // The returned tree already includes the folder created by extraction.
            Assert.Contains("\"name\":\"sub\"", new JavaScriptSerializer().Serialize(response.tree));
        }

        [Fact]
        public void TmbWritesABatchOfThumbnailsACall()
        {
            string folder = Path.Combine(this.root, "images");
            Directory.CreateDirectory(folder);
            // Three 100x40 PNGs, while one call handles only a batch of them.
            string[] images = { "a.png", "b.png", "c.png" };
            foreach (string name in images)
            {
                using (Bitmap image = new Bitmap(100, 40))
                {
                    image.Save(Path.Combine(folder, name), ImageFormat.Png);
                }
            }
            Tmb tmb = new Tmb(DirectoryUtils.Hash(folder));
            // Re-evaluated on each call: the source images whose thumbnail, named by the image
            // hash, exists in TmbDir.
            Func<string[]> done = () => images.Select(name => DirectoryUtils.Hash(Path.Combine(folder, name))).Where(hash => File.Exists(Path.Combine(Configuration.Configuration.TmbDir, hash + ".png"))).ToArray();

            ThumbnailResponse first = (ThumbnailResponse)tmb.Execute();

            // tmb is true while images still lack thumbnails after this batch.
            Assert.True(first.tmb);
            Assert.Equal(2, done().Length);
            foreach (string hash in done())
            {
                // The images string maps each hash to its thumbnail URL in single quotes.
                Assert.Contains(string.Format("'{0}' : '/Thumbnails/{0}.png'", hash), (string)first.images);
                using (Image thumbnail = Image.FromFile(Path.Combine(Configuration.Configuration.TmbDir, hash + ".png")))
                {
                    Assert.Equal(ImageFormat.Png, thumbnail.RawFormat);
                    // Proportions are kept, so 100x40 halves to 50x20.
                    Assert.Equal(new Size(50, 20), thumbnail.Size);
                }
            }
            // The second call finishes the last image and reports tmb false.
            Assert.False(((ThumbnailResponse)tmb.Execute()).tmb);
            Assert.Equal(3, done().Length);
        }
    }
}
