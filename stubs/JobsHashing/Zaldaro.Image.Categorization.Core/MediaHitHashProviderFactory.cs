// Stand-in for Zaldaro.Image.Categorization.Core.MediaHitHashProviderFactory, from an assembly that cannot be had here.
// Hashes the content of each media fragment of a hit.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Model.Case;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaHitHashProviderFactory : IHitHashProviderFactory
    {
        private readonly MediaFragmentContentStreamProvider _contentStreamProvider;
        private readonly FragmentHashValueExtractor _hashValueExtractor;

        public MediaHitHashProviderFactory(MediaFragmentContentStreamProvider contentStreamProvider, FragmentHashValueExtractor hashValueExtractor)
        {
            _contentStreamProvider = contentStreamProvider ?? throw new ArgumentNullException(nameof(contentStreamProvider));
            _hashValueExtractor = hashValueExtractor ?? throw new ArgumentNullException(nameof(hashValueExtractor));
        }

        public IHitHashProvider CreateHashProviderForHit(IEnumerable<ICategorizedHitFragment> hitFragments, IMediaCapability mediaCapability)
        {
            var hashes = new List<string>();
            foreach (var stream in _contentStreamProvider.GetContentStreams(mediaCapability, hitFragments))
            {
                using (stream)
                {
                    hashes.Add(_hashValueExtractor.GetHashValue(stream));
                }
            }

            return new HitHashProvider(hashes);
        }
    }
}
