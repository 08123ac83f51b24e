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
                string packageFile = packagePath;
                tmpAsstesDir = packagePath.Substring(0, packagePath.Length - 4);
                if (Directory.Exists(tmpAsstesDir))
                {
                    Directory.Delete(tmpAsstesDir, true);
                }
                Directory.CreateDirectory(tmpAsstesDir);
                ZipFile.ExtractToDirectory(packageFile, tmpAsstesDir);
            });

            return tmpAsstesDir;
        }
        //复制到目标文件夹
        public async Task CopyAsstesToTarget(string sourcePath, string targetPath)
        {
            string sourceDirectory = sourcePath;
            string targetDirectory = targetPath;
            string[] files = Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                string destFile = Path.Combine(targetDirectory, file.Substring(sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(destFile));

                using (FileStream sourceStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
                using (FileStream targetStream = new FileStream(destFile, FileMode.Create, FileAccess.Write, FileShare.None, 4096, useAsync: true))
                {
                    await sourceStream.CopyToAsync(targetStream);
                }
            }
        }
    }
}
