// Stand-in for Zaldaro.Image.Categorization.Hits.New.HashProviders.IHitHashProvider, from an assembly that cannot be had here.
// The hashes of a hit's media content.
using System.Collections.Generic;

namespace Zaldaro.Image.Categorization.Hits.New.HashProviders
{
    public interface IHitHashProvider
    {
        /// <summary>MD5 hashes of the hit's media, lower-case hex.</summary>
        IReadOnlyCollection<string> Hashes { get; }
    }
}
