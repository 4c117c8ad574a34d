// Stand-in for Zaldaro.Io.Files.UncPath, from an assembly that cannot be had here.
// Parses \\server\share[\rest] (either slash kind).
using System;

namespace Zaldaro.Io.Files
{
    public class UncPath
    {
        public UncPath(string path)
        {
            Path = path;
            if (string.IsNullOrEmpty(path) || path.Length < 5)
            {
                return;
            }

            var normalized = path.Replace('/', '\\');
            if (!normalized.StartsWith(@"\\", StringComparison.Ordinal) || normalized[2] == '\\' || normalized[2] == '?' || normalized[2] == '.')
            {
                return;
            }

            var parts = normalized.Substring(2).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return;
            }

            IsValid = true;
            ServerPath = @"\\" + string.Join(@"\", parts);
        }

        /// <summary>The text given.</summary>
        public string Path { get; }

        /// <summary>True for \\server\share with optional folders after it.</summary>
        public bool IsValid { get; }

        /// <summary>The whole UNC path, with backslashes and no trailing separator; null when not valid.</summary>
        public string ServerPath { get; }
    }
}
