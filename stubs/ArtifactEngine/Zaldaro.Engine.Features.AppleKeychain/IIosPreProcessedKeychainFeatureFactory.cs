// Stand-in for Zaldaro.Engine.Features.AppleKeychain.IIosPreProcessedKeychainFeatureFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.AppleKeychain
{
    public interface IIosPreProcessedKeychainFeatureFactory { }
}
