/*
 * Creates a new MachineInfo on each call, passing on the logger that was injected into this
 * factory.
 */
using Zaldaro.Contracts;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// Provides interface for dependency injection. 
    /// </summary>
    public class MachineInfoFactory : IMachineInfoFactory
    {
        private readonly ILogger _logger;
        public MachineInfoFactory(ILogger logger)
        {
            Contract.RequireNotNull(logger, nameof(logger));
            _logger = logger;
        }
        public IMachineInfo Create()
        {
            return new MachineInfo(_logger);
        }
    }
}
