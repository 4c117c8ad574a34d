// Stand-in for Zaldaro.Licensing.Interfaces.FeatureType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public enum FeatureType { }
}
