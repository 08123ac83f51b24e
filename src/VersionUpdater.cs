/*
 * Extracts an update zip beside itself into a folder named after the zip, then copies every
 * extracted file into a target folder, keeping relative subpaths. Callers pass the folder returned
 * by PackageUncompress to CopyAsstesToTarget.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace WordUpdater
{
    internal class VersionUpdater
    {
        //解压到指定文件夹
        public async Task<string> PackageUncompress(string packagePath)
        {
            string tmpAsstesDir = string.Empty;
            await Task.Run(() =>
            {
                // Drops the last four characters, ".zip", so "C:\tmp\Word_1.2.3.zip" extracts to
                // "C:\tmp\Word_1.2.3".
                tmpAsstesDir = packagePath.Substring(0, packagePath.Length - 4);
                if (Directory.Exists(tmpAsstesDir))
                {
                    // Clearing an earlier extraction first stops ExtractToDirectory from throwing
                    // on files that already exist.
                    Directory.Delete(tmpAsstesDir, true);
                }
                Directory.CreateDirectory(tmpAsstesDir);
                ZipFile.ExtractToDirectory(packagePath, tmpAsstesDir);
            });

            return tmpAsstesDir;
        }
        //复制到目标文件夹
        public async Task CopyAsstesToTarget(string sourcePath, string targetPath)
        {
            string[] files = Directory.GetFiles(sourcePath, "*", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                // Strips the source prefix and leading separator, for example
                // "C:\tmp\Word_1.2.3\bin\a.dll" becomes "bin\a.dll" under the target.
                string destFile = Path.Combine(targetPath, file.Substring(sourcePath.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(destFile));

                // FileMode.Create overwrites an existing destination file. Files are copied one at
                // a time.
                using (FileStream sourceStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
                using (FileStream targetStream = new FileStream(destFile, FileMode.Create, FileAccess.Write, FileShare.None, 4096, useAsync: true))
                {
                    await sourceStream.CopyToAsync(targetStream);
                }
            }
        }
    }
}
