// Stand-in for Zaldaro.Imager.Application.ActivityLogging.ImageMetadata, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Application.ActivityLogging
{
    public class ImageMetadata { }
}
