// Stand-in for DiscUtils.Zip.ZipFileSystemFactory, from an assembly that cannot be had here.
// Opens zip archives as file systems; a stream that cannot seek is copied to a file in the temporary folder first.
using System;
using System.IO;

namespace DiscUtils.Zip
{
    public class ZipFileSystemFactory : IZipFileSystemFactory
    {
        public ZipFileSystem Create(Func<Stream> openStream, string tempPath, bool ownsStream)
        {
            if (openStream == null)
            {
                throw new ArgumentNullException(nameof(openStream));
            }

            var stream = openStream() ?? throw new InvalidOperationException("The stream delegate gave no stream.");
            if (stream.CanSeek)
            {
                stream.Position = 0;
                return new ZipFileSystem(stream, (stream as FileStream)?.Name is string name ? Path.GetFileName(name) : null, ownsStream);
            }

            var folder = string.IsNullOrEmpty(tempPath) ? Path.GetTempPath() : tempPath;
            Directory.CreateDirectory(folder);
            var copyPath = Path.Combine(folder, "zip-" + Guid.NewGuid().ToString("N") + ".zip");
            var copy = new FileStream(copyPath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read, 81920, FileOptions.DeleteOnClose);
            stream.CopyTo(copy);
            if (ownsStream)
            {
                stream.Dispose();
            }

            copy.Position = 0;
            return new ZipFileSystem(copy, null, true);
        }
    }
}
