// Stand-in for Zaldaro.Engine.Features.AndroidKeystore.IAndroidPreProcessedKeystoreFeatureFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.AndroidKeystore
{
    public interface IAndroidPreProcessedKeystoreFeatureFactory { }
}
