// Stand-in for Zaldaro.Imager.Imaging.ImageSegmentMapping, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// The files an image was written to, in order.
    /// </summary>
    public sealed class ImageSegmentMapping
    {
        public ImageSegmentMapping(IEnumerable<string> imagePaths)
        {
            ImagePaths = imagePaths.ToList();
        }

        public IReadOnlyList<string> ImagePaths { get; }
    }
}
