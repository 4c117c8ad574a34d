// Stand-in for Zaldaro.Image.Classification.IMediaCategorization, from an assembly that cannot be had here.
// The hash sets a hit's media was found in.
using System.Collections.Generic;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Classification
{
    public interface IMediaCategorization
    {
        string HitId { get; }

        IReadOnlyList<IHashset> MatchedHashSets { get; }
    }
}
