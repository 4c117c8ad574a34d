// Stand-in for Zaldaro.Imager.Imaging.WrittenImage, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// One image file and the hashes (algorithm name to lower-case hex) of the data written to it.
    /// </summary>
    public sealed class WrittenImage
    {
        public WrittenImage(string path, IReadOnlyDictionary<string, string> hashes)
        {
            Path = path;
            Hashes = hashes;
        }

        public string Path { get; }

        public IReadOnlyDictionary<string, string> Hashes { get; }
    }
}
