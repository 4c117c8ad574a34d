/*
 * At scan start, sends the maximum nested container depth together with whether archives are
 * searched, and separately whether mobile backups are searched. Both flags come from the scan
 * definition's per-platform backlog flags for the Windows, Mac and Linux platform entries. A
 * platform missing from the dictionary counts as None, which makes each check false.
 */
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class NestedContainersTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public NestedContainersTelemetry(IEngineTelemetryManager telemetryManager)
        {
            Contract.RequireNotNull(telemetryManager, nameof(telemetryManager));

            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            var maxNestedContainerDepth = e.ScanDefinition.MaxNestedContainerDepth;
            // Both checks read the same dictionary, and each one looks up the three platforms on
            // its own.
            var searchingIosBackups = CheckSearchingMobileBackups(e.ScanDefinition.BacklogItemsToSearch);
            var searchingArchives = CheckSearchingArchives(e.ScanDefinition.BacklogItemsToSearch);
            // The archive flag goes out in the same notification as the depth, so the two values
            // arrive together.
            _telemetryManager.NotifyNestedContainerSearchDepth(searchingArchives, maxNestedContainerDepth);
            _telemetryManager.NotifySearchingMobileBackups(searchingIosBackups);
        }

        /// <summary>
        /// True only when the Windows entry has both IosBackup and AndroidBackup, the Mac entry has
        /// AndroidBackup and the Linux entry has IosBackup; for example, a Windows entry with only
        /// IosBackup gives false whatever the other entries hold.
        /// </summary>
        private bool CheckSearchingMobileBackups(Dictionary<Platform, BacklogItem> backlogItemsToSearch)
        {
            //get backlog item for the given platform, or none if not found
            var windowsBacklog = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.WindowsZaldaroIef);
            var macImagingBacklog = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.MacIef);
            var linuxTargetedBacklog = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.LinuxZaldaroIef);

            return windowsBacklog.HasFlag(BacklogItem.IosBackup) &&
                   windowsBacklog.HasFlag(BacklogItem.AndroidBackup) &&
                   macImagingBacklog.HasFlag(BacklogItem.AndroidBackup) &&
                   linuxTargetedBacklog.HasFlag(BacklogItem.IosBackup);
        }

        /// <summary>
        /// True only when all three platform entries include EmbeddedContainers; a platform that is
        /// absent gets None, which fails the test.
        /// </summary>
        private bool CheckSearchingArchives(Dictionary<Platform, BacklogItem> backlogItemsToSearch)
        {
            //get backlog item for the given platform, or none if not found
            var windowsBacklogItem = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.WindowsZaldaroIef);
            var macImagingBacklogItem = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.MacIef);
            var linuxTargetedBacklogItem = GetBacklogTypeIfAny(backlogItemsToSearch, Platform.LinuxZaldaroIef);

            //confirm all platforms are including archives in their backlog items
            return windowsBacklogItem.HasFlag(BacklogItem.EmbeddedContainers) &&
                   macImagingBacklogItem.HasFlag(BacklogItem.EmbeddedContainers) &&
                   linuxTargetedBacklogItem.HasFlag(BacklogItem.EmbeddedContainers);
        }

        private BacklogItem GetBacklogTypeIfAny(Dictionary<Platform, BacklogItem> backlogItemsToSearch, Platform platform)
        {
            // TryGetValue avoids a KeyNotFoundException for platforms not in the scan; None is
            // returned instead, so HasFlag checks on it fail for any flag with a nonzero value.
            return backlogItemsToSearch.TryGetValue(platform, out BacklogItem backlogItem) ? backlogItem : BacklogItem.None;
        }
    }
}
