// Stand-in for Zaldaro.Axiom.Common.Api.Dependencies.IDependency, from an assembly that cannot be had here.
// A runtime dependency that can be checked, and the message to show when it is missing.
using System;
using Zaldaro.Logging;

namespace Zaldaro.Axiom.Common.Api.Dependencies
{
    public interface IDependency
    {
        /// <summary>True when the dependency is present.</summary>
        bool CheckDependency(ILogger logger);

        string ErrorMessage { get; }
    }
}
