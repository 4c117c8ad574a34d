// Stand-in for Zaldaro.Utilities.Helpers.EnvironmentHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Helpers
{
    public enum EnvironmentHelper { }
}
