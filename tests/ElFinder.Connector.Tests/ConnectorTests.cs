using System.IO;
using ElFinder.Connector.Utils;
using Xunit;

namespace ElFinder.Connector.Tests
{
    public class ConnectorTests
    {
        private readonly string root;

        public ConnectorTests()
        {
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
            Assert.Null(DirectoryUtils.GetFilePathByHash("0123"));
        }
    }
}
