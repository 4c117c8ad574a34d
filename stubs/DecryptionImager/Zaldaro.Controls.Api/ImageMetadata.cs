// Stand-in for Zaldaro.Controls.Api.ImageMetadata, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Controls.Api
{
    public class ImageMetadata { }
}
