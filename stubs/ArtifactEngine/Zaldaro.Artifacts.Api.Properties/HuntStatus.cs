// Stand-in for Zaldaro.Artifacts.Api.Properties.HuntStatus, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Properties
{
    public enum HuntStatus { }
}
