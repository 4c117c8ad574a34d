// Stand-in for Zaldaro.Localization.EngineStrings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Localization
{
    public enum EngineStrings { }
}
