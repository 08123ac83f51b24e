/*
 * Tests for VersionUpdater's update path, in which PackageUncompress unpacks a zip and returns the
 * folder it unpacked into, and CopyAsstesToTarget copies that folder over an install directory.
 * Each test builds its package with MakePackage under a temporary root and checks the resulting
 * files on disk.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Xunit;

namespace WordUpdater.Tests
{
    public class VersionUpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own temporary root, and
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string root = Directory.CreateTempSubdirectory("WordUpdaterTests").FullName;

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string MakePackage(params (string Name, string Text)[] entries)
        {
            // The fixed name matters because tests expect unpacking to produce "update_1.2.3"
            // beside it.
            string zipPath = Path.Combine(root, "update_1.2.3.zip");
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var (name, text) in entries)
                {
                    // Entry names containing "/", such as "lang/zh.txt", become subfolders, which
                    // checks nested copying.
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write(text);
                    }
                }
            }
            return zipPath;
        }

        [Fact]
        public async Task InstallUnpacksPackageAndCopiesItsFilesOverTheTarget()
        {
            string zipPath = MakePackage(("app.exe", "new app"), ("readme.txt", "new readme"), ("lang/zh.txt", "new lang"));
            string target = Directory.CreateDirectory(Path.Combine(root, "target")).FullName;
            // The old content is longer, so a copy that overwrote without truncating would leave
            // trailing text and fail the equality check.
            File.WriteAllText(Path.Combine(target, "app.exe"), "old app, longer than the new one");
            VersionUpdater helper = new VersionUpdater();

            string sourcePath = await helper.PackageUncompress(zipPath);
            await helper.CopyAsstesToTarget(sourcePath, target);

            // The unpacked folder is the zip path without its extension.
            Assert.Equal(Path.Combine(root, "update_1.2.3"), sourcePath);
            Assert.Equal("new app", File.ReadAllText(Path.Combine(target, "app.exe")));
            Assert.Equal("new readme", File.ReadAllText(Path.Combine(target, "readme.txt")));
            Assert.Equal("new lang", File.ReadAllText(Path.Combine(target, "lang", "zh.txt")));
        }

        [Fact]
        public async Task UncompressReplacesFolderLeftByAnEarlierRun()
        {
            string zipPath = MakePackage(("app.exe", "new app"));
            string existing = Directory.CreateDirectory(Path.Combine(root, "update_1.2.3")).FullName;
            File.WriteAllText(Path.Combine(existing, "stale.txt"), "left by an earlier run");

            string sourcePath = await new VersionUpdater().PackageUncompress(zipPath);

            Assert.Equal(existing, sourcePath);
            // Exactly one file must remain, proving "stale.txt" was removed rather than merged.
            Assert.Equal(new[] { Path.Combine(existing, "app.exe") }, Directory.GetFiles(existing));
        }
    }
}
