// Stand-in for Zaldaro.Image.Categorization.Hits.New.HashProviders.HitHashProvider, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Image.Categorization.Hits.New.HashProviders
{
    public class HitHashProvider : IHitHashProvider
    {
        public HitHashProvider(IEnumerable<string> hashes)
        {
            Hashes = (hashes ?? Enumerable.Empty<string>())
                .Where(h => !string.IsNullOrWhiteSpace(h))
                .Select(h => h.Trim().ToLowerInvariant())
                .Distinct(StringComparer.Ordinal)
                .ToList()
                .AsReadOnly();
        }

        public IReadOnlyCollection<string> Hashes { get; }
    }
}
