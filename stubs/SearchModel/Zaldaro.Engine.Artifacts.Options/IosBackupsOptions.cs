// Stand-in for Zaldaro.Engine.Artifacts.Options.IosBackupsOptions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Options
{
    public enum IosBackupsOptions { }
}
