// Stand-in for Zaldaro.Axiom.Common.Api.Dependencies.IDependency, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Api.Dependencies
{
    public interface IDependency { }
}
