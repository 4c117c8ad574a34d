// Stand-in for DiscUtils.Sources.SourceHashes, from an assembly that cannot be had here.
// The hashes of a source, computed once, when first asked for.
using System;

namespace DiscUtils.Sources
{
    public class SourceHashes
    {
        private readonly Lazy<Tuple<string, string, string>> _hashes;

        public SourceHashes(HashCalculator calculate)
        {
            if (calculate == null)
            {
                throw new ArgumentNullException(nameof(calculate));
            }

            _hashes = new Lazy<Tuple<string, string, string>>(() =>
            {
                calculate(out var md5, out var sha1, out var sha256);
                return Tuple.Create(md5, sha1, sha256);
            });
        }

        public string Md5 => _hashes.Value.Item1;

        public string Sha1 => _hashes.Value.Item2;

        public string Sha256 => _hashes.Value.Item3;
    }
}
