// Stand-in for Zaldaro.Image.Categorization.Hits.New.HashProviders.IHitHashProviderFactory, from an assembly that cannot be had here.
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Model.Case;

namespace Zaldaro.Image.Categorization.Hits.New.HashProviders
{
    public interface IHitHashProviderFactory
    {
        IHitHashProvider CreateHashProviderForHit(IEnumerable<ICategorizedHitFragment> hitFragments, IMediaCapability mediaCapability);
    }
}
