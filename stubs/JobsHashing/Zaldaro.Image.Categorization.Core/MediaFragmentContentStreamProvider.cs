// Stand-in for Zaldaro.Image.Categorization.Core.MediaFragmentContentStreamProvider, from an assembly that cannot be had here.
// Opens the content of a hit's media fragments. Reading a fragment's content needs the fragment API of the case
// store (ICategorizedHitFragment, MediaFragmentsExtractor), which has no members here yet, so opening throws.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaFragmentContentStreamProvider
    {
        private readonly MediaFragmentsExtractor _mediaFragmentsExtractor;

        public MediaFragmentContentStreamProvider(MediaFragmentsExtractor mediaFragmentsExtractor)
        {
            _mediaFragmentsExtractor = mediaFragmentsExtractor ?? throw new ArgumentNullException(nameof(mediaFragmentsExtractor));
        }

        public IEnumerable<Stream> GetContentStreams(IMediaCapability mediaCapability, IEnumerable<ICategorizedHitFragment> hitFragments)
        {
            throw new NotSupportedException(
                "Reading the content of a hit's media fragments needs the case store's fragment API (ICategorizedHitFragment), which is not available here.");
        }
    }
}
