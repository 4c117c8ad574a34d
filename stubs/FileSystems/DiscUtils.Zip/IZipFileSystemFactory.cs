// Stand-in for DiscUtils.Zip.IZipFileSystemFactory, from an assembly that cannot be had here.
using System;
using System.IO;

namespace DiscUtils.Zip
{
    public interface IZipFileSystemFactory
    {
        /// <summary>A zip file system over the stream the delegate gives.</summary>
        /// <param name="openStream">Gives the archive's stream.</param>
        /// <param name="tempPath">A folder the file system may use for temporary files.</param>
        /// <param name="ownsStream">True to close the stream with the file system.</param>
        ZipFileSystem Create(Func<Stream> openStream, string tempPath, bool ownsStream);
    }
}
