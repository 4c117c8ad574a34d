// Stand-in for Zaldaro.Image.Categorization.Hits.New.HashProviders.IHitHashProviderFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Hits.New.HashProviders
{
    public interface IHitHashProviderFactory { }
}
