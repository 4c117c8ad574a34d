// Stand-in for DiscUtils.LogicalImageFileSystemFactory, from an assembly that cannot be had here.
// Opens logical images: zip archives (and folders of this machine, as they are).
using System;
using System.IO;
using DiscUtils.DotNetWrapper;
using DiscUtils.Zip;

namespace DiscUtils
{
    public class LogicalImageFileSystemFactory : ILogicalImageFileSystemFactory
    {
        public IFileSystem Create(string imagePath, string tempPath)
        {
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                throw new ArgumentException("An image path is required.", nameof(imagePath));
            }

            if (Directory.Exists(imagePath))
            {
                return new NativeFileSystem(imagePath);
            }

            if (!File.Exists(imagePath))
            {
                throw new FileNotFoundException("No such logical image: " + imagePath, imagePath);
            }

            var stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                if (!ZipArchiveReader.IsZip(stream))
                {
                    throw new NotSupportedException("Not a logical image that can be opened here (only zip archives are): " + imagePath);
                }

                return new ZipFileSystem(stream, Path.GetFileName(imagePath), true);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        public bool TryCreate(string imagePath, string tempPath, out IFileSystem fileSystem)
        {
            try
            {
                fileSystem = Create(imagePath, tempPath);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is NotSupportedException || ex is ArgumentException
                || ex is UnauthorizedAccessException || ex is InvalidDataException)
            {
                Logging.Logger.Debug("Not a logical image: " + imagePath, ex);
                fileSystem = null;
                return false;
            }
        }
    }
}
