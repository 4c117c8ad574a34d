using System;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Engine.Common.IPC
{
    /// <summary>
    /// Stubbed out ipc manager that doesn't actually communicate.
    /// </summary>
    public sealed class EmptyIpcManager : IIpcManager
    {
        /// <summary>
        /// Start the IPC pipe as host.
        /// </summary>
        /// <returns></returns>
        public Task StartHost()
        {
            // Each method completes at once and does nothing, so callers can await it just as they
            // would a real IPC manager.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Stop the IPC pipe as host.
        /// </summary>
        /// <returns></returns>
        public Task StopHost()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Broadcast a search update to any connected clients.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scanId"></param>
        /// <param name="searchUpdateMessage"></param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public Task SendSearchUpdateMessage(Guid caseId, ScanTypeId scanId, string searchUpdateMessage, double? percentage)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Update timestamp for caseId/scanId combo to DateTime.Now.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scanId"></param>
        public void RegisterHeartBeat(Guid caseId, ScanTypeId scanId)
        {
        }
    }
}
