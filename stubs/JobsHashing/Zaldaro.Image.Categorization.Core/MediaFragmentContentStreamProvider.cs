// Stand-in for Zaldaro.Image.Categorization.Core.MediaFragmentContentStreamProvider, from an assembly that cannot be had here.
// Opens the content of a hit's media fragments: every fragment that holds binary content (a picture's data); the
// fragments with plain values (names, dates, text) are passed over.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Engine.Features.Media.Picture;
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
            if (hitFragments == null)
            {
                yield break;
            }

            foreach (var fragment in hitFragments)
            {
                if (fragment == null)
                {
                    continue;
                }

                var stream = FragmentContent.TryOpen(fragment);
                if (stream != null)
                {
                    yield return stream;
                }
            }
        }
    }
}
