// Stand-in for Zaldaro.Common.Interfaces.ImageVerifier.IImageVerifierFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Common.Interfaces.ImageVerifier
{
    public interface IImageVerifierFactory { }
}
