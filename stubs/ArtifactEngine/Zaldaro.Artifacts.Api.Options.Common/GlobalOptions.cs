// Stand-in for Zaldaro.Artifacts.Api.Options.Common.GlobalOptions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Options.Common
{
    public enum GlobalOptions { }
}
