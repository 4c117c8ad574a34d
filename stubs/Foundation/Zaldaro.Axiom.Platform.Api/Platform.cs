// Stand-in for Zaldaro.Axiom.Platform.Api.Platform, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Platform.Api
{
    public class Platform { }
}
