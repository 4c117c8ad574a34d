// Stand-in for Zaldaro.Axiom.Common.Api.Dependencies.IDependencyChecker, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Logging;

namespace Zaldaro.Axiom.Common.Api.Dependencies
{
    public interface IDependencyChecker
    {
        /// <summary>The dependencies whose check failed.</summary>
        IEnumerable<IDependency> CheckDependencies(ILogger logger);
    }
}
