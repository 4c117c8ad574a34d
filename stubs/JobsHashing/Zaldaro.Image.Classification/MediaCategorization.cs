// Stand-in for Zaldaro.Image.Classification.MediaCategorization, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Classification
{
    public class MediaCategorization : IMediaCategorization
    {
        public MediaCategorization(string hitId, IEnumerable<IHashset> matchedHashSets)
        {
            HitId = hitId;
            MatchedHashSets = (matchedHashSets ?? Enumerable.Empty<IHashset>()).ToList().AsReadOnly();
        }

        public string HitId { get; }

        public IReadOnlyList<IHashset> MatchedHashSets { get; }
    }
}
