using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Common.Api.Dependencies;
using Zaldaro.Logging;
using Autofac;

namespace Zaldaro.Engine.Common.Dependencies
{
    /// <summary>
    /// Simple class that iterates a list of <see cref="IDependency"/> and
    /// accumulates a report of those that fail.
    /// </summary>
    internal sealed class DependencyChecker : IDependencyChecker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">
        /// Enumerable of all <see cref="IDependency"/> to be checked.
        /// </param>
        public DependencyChecker(IEnumerable<IDependency> dependencies)
        {
            _dependencies = dependencies;
        }

        /// <summary>
        /// Iterates all of the provided <see cref="IDependency"/>'s and accumulates
        /// a list of those that fail.
        /// </summary>
        /// <returns>
        /// The dependencies whose check failed.
        /// </returns>
        public IEnumerable<IDependency> CheckDependencies(ILogger logger)
        {
            // The result is lazy, so every enumeration runs each check again and logs again;
            // materialize it if it is used more than once.
            return _dependencies
                .Where(x => !x.CheckDependency(logger));
        }

        private readonly IEnumerable<IDependency> _dependencies;
    }
}
