// Stand-in for Zaldaro.Licensing.Interfaces.FeatureType, from an assembly that cannot be had here.
// The licensable feature modules the engine names.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public enum FeatureType
    {
        ModuleIef,
        ModuleSki
    }
}
