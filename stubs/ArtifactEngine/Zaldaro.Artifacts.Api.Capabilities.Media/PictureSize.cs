// Stand-in for Zaldaro.Artifacts.Api.Capabilities.Media.PictureSize, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Capabilities.Media
{
    public enum PictureSize { }
}
