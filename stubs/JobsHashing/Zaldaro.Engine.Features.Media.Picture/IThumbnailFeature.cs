// Stand-in for Zaldaro.Engine.Features.Media.Picture.IThumbnailFeature, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public interface IThumbnailFeature { }
}
