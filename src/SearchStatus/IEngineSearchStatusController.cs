using System;
using System.Collections.Generic;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Logging;
using Microsoft.Win32;

namespace Zaldaro.Engine.Common.SearchStatus {
    /// <summary>
    /// Combines the general status controller with per-definition tracking. Implementers own the
    /// resources released by Dispose, so the controller should be disposed once the scan no longer
    /// reports status.
    /// </summary>
    public interface IEngineSearchStatusController : ISearchStatusController, ISearchDefinitionStatusController, IDisposable {
        /// <summary>
        /// Gets a snapshot of the current search status
        /// </summary>
        /// <param name="updateEta">True indicates that this method should call <see cref="UpdateEta"/> and then
        /// create a snapshot from the updated values; false indicates to not update the ETA values before getting the
        /// values for the snapshot</param>
        SearchStatusSnapshot GetSnapshot(bool updateEta);

        /// <summary>
        /// Clears the current status, including the totals, and allows the controller to be reused
        /// </summary>
        void Initialize( IEnumerable<ISearchDefinition> definitions );

        /// <summary>
        /// Call to notify the status controller that the system's power mode has changed.  Currently this method is
        /// primarily interested in notifications about the machine's ability to "sleep" so that it can factor periods
        /// of sleep into the its calculated remaining time.
        /// </summary>
        /// <param name="mode">The new <see cref="PowerModes" /> mode</param>
        void OnPowerModeChanged(PowerModes mode);
    }
}
