// Stand-in for Zaldaro.Image.Categorization.Core.MediaHitHashProviderFactoryFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaHitHashProviderFactoryFactory { }
}
