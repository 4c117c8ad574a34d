// Stand-in for Zaldaro.Engine.Features.Media.FFmpeg.FFmpegFeatureFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Media.FFmpeg
{
    public static class FFmpegFeatureFactory { }
}
