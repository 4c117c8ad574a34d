// Stand-in for Zaldaro.Engine.Features.Media.FFmpeg.FFmpegFeatureFactory, from an assembly that cannot be had here.
// The video feature rests on the ffmpeg program: its dependencies are met when ffmpeg is found on the PATH.
using System;
using System.IO;
using System.Linq;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Features.Media.FFmpeg
{
    public static class FFmpegFeatureFactory
    {
        /// <summary>The full path of the ffmpeg program on the PATH, or null.</summary>
        public static string FindFFmpeg()
        {
            var names = Path.DirectorySeparatorChar == '\\' ? new[] { "ffmpeg.exe" } : new[] { "ffmpeg" };
            var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (var directory in path.Split(Path.PathSeparator).Where(d => !string.IsNullOrWhiteSpace(d)))
            {
                foreach (var name in names)
                {
                    try
                    {
                        var candidate = Path.Combine(directory.Trim(), name);
                        if (File.Exists(candidate))
                        {
                            return candidate;
                        }
                    }
                    catch (ArgumentException)
                    {
                        // A malformed PATH entry is skipped.
                    }
                }
            }

            return null;
        }

        public static bool HasDependencies(ILogger logger)
        {
            return FindFFmpeg() != null;
        }
    }
}
