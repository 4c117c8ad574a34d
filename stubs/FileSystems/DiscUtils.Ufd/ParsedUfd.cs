// Stand-in for DiscUtils.Ufd.ParsedUfd, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DiscUtils.Ufd
{
    public sealed class ParsedUfd : IParsedUfd
    {
        public const string DumpsSection = "Dumps";

        private static readonly Regex ImageKey = new Regex(@"^Image\d*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex FileDumpKey = new Regex(@"^FileDump\d*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public ParsedUfd(string filePath, IDictionary<string, IDictionary<string, string>> data)
        {
            FilePath = filePath;
            UfdData = data ?? throw new ArgumentNullException(nameof(data));
            var dumps = data.TryGetValue(DumpsSection, out var section) ? section : new Dictionary<string, string>();
            RawImages = dumps.Keys.Where(k => ImageKey.IsMatch(k)).OrderBy(KeyNumber).ThenBy(k => k, StringComparer.OrdinalIgnoreCase).ToList();
            UfdType = RawImages.Count > 0
                ? UfdType.PhysicalDumpImage
                : dumps.Keys.Any(k => FileDumpKey.IsMatch(k)) ? UfdType.ZippedLogicalImageContainer : UfdType.Unknown;
        }

        public string FilePath { get; }

        public UfdType UfdType { get; }

        public IDictionary<string, IDictionary<string, string>> UfdData { get; }

        public IList<string> RawImages { get; }

        public bool HasMultipleRawImages => RawImages.Count > 1;

        public IList<string> GetImageSegments()
        {
            if (!UfdData.TryGetValue(DumpsSection, out var dumps))
            {
                return new List<string>();
            }

            var keyPattern = UfdType == UfdType.PhysicalDumpImage ? ImageKey : FileDumpKey;
            var directory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)) ?? string.Empty;
            return dumps.Where(kv => keyPattern.IsMatch(kv.Key) && !string.IsNullOrWhiteSpace(kv.Value))
                .OrderBy(kv => KeyNumber(kv.Key)).ThenBy(kv => kv.Key, StringComparer.OrdinalIgnoreCase)
                .Select(kv => System.IO.Path.Combine(directory, kv.Value.Trim().Replace('\\', System.IO.Path.DirectorySeparatorChar)))
                .ToList();
        }

        private static int KeyNumber(string key)
        {
            var digits = new string(key.Where(char.IsDigit).ToArray());
            return digits.Length == 0 ? -1 : int.Parse(digits);
        }
    }
}
