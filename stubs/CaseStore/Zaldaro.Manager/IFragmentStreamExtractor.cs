// Stand-in for Zaldaro.Manager.IFragmentStreamExtractor, from an assembly that cannot be had here.
using System.IO;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IFragmentStreamExtractor
    {
        /// <summary>The content of the fragment as a stream, or null.</summary>
        Stream GetFragmentStream(ICategorizedHitFragment fragment);
    }
}
