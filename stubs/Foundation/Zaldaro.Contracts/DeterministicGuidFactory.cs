// Stand-in for Zaldaro.Contracts.DeterministicGuidFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Contracts
{
    public static class DeterministicGuidFactory { }
}
