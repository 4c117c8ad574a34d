// Stand-in for Zaldaro.Image.Classification.MediaCategorizer, from an assembly that cannot be had here.
// Looks a hit's media hashes up in the enabled hash sets of the hash-list database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Classification
{
    public class MediaCategorizer : IMediaCategorizer
    {
        private readonly IHashListDbManager _hashListDbManager;
        private readonly IReadOnlyDictionary<Guid, IHashset> _enabledHashSets;

        public MediaCategorizer(IHashListDbManager hashListDbManager, IEnumerable<IHashset> enabledHashSets)
        {
            _hashListDbManager = hashListDbManager ?? throw new ArgumentNullException(nameof(hashListDbManager));
            _enabledHashSets = (enabledHashSets ?? Enumerable.Empty<IHashset>())
                .GroupBy(h => h.Id)
                .ToDictionary(g => g.Key, g => g.First());
        }

        public bool IsCategorizable(IHitHashProvider hashProvider)
        {
            return hashProvider?.Hashes != null && hashProvider.Hashes.Count > 0 && _enabledHashSets.Count > 0;
        }

        public Task<IMediaCategorization> GetCategorization(string hitId, IHitHashProvider hashProvider, CancellationToken cancellationToken)
        {
            var matched = new List<IHashset>();
            foreach (var hash in hashProvider?.Hashes ?? (IReadOnlyCollection<string>)new string[0])
            {
                cancellationToken.ThrowIfCancellationRequested();
                foreach (var id in _hashListDbManager.FindHashSetIds(hash))
                {
                    if (_enabledHashSets.TryGetValue(id, out var hashset) && !matched.Contains(hashset))
                    {
                        matched.Add(hashset);
                    }
                }
            }

            return Task.FromResult<IMediaCategorization>(new MediaCategorization(hitId, matched));
        }
    }
}
