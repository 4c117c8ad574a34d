/*
 * Builds the backlog item flags enabled for each device platform, given whether archive and
 * mobile-backup handling are on. Every platform starts at None and flags are OR-ed in, so the two
 * options combine. With both false, each of the nine platforms maps to None.
 */
using System.Collections.Generic;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.SearchDefinitions.Backlogging
{
    public static class BacklogItemHelper
    {
        public static Dictionary<Platform, BacklogItem> GetPlatformMapping(bool archives, bool mobileBackups)
        {
            // All nine platforms are always present as keys, so callers can index the result by
            // any of them without a missing-key check.
            Dictionary<Platform, BacklogItem> result = new Dictionary<Platform, BacklogItem>
            {
                {Platform.Windows, BacklogItem.None},
                {Platform.WindowsPhone, BacklogItem.None},
                {Platform.WindowsPhoneSource, BacklogItem.None},
                {Platform.AndroidBackup, BacklogItem.None},
                {Platform.IosBackup, BacklogItem.None},
                {Platform.BlackBerry, BacklogItem.None},
                {Platform.MAC, BacklogItem.None},
                {Platform.Linux, BacklogItem.None},
                {Platform.Bada, BacklogItem.None}
            };

            // Most platforms get the generic MobileBackups flag, but the Android and iOS backup
            // platforms get their own specific flags instead.
            if (mobileBackups)
            {
                result[Platform.Windows] |= BacklogItem.MobileBackups;
                result[Platform.WindowsPhone] |= BacklogItem.MobileBackups;
                result[Platform.WindowsPhoneSource] |= BacklogItem.MobileBackups;
                result[Platform.AndroidBackup] |= BacklogItem.AndroidBackup;
                result[Platform.IosBackup] |= BacklogItem.IosBackup;
                result[Platform.BlackBerry] |= BacklogItem.MobileBackups;
                result[Platform.MAC] |= BacklogItem.MobileBackups;
                result[Platform.Linux] |= BacklogItem.MobileBackups;
                result[Platform.Bada] |= BacklogItem.MobileBackups;
            }

            // Example: archives true and mobileBackups false give Windows = EmbeddedContainers and
            // BlackBerry = EmbeddedContainers | AppleWarrantReturnBackup. With both true,
            // IosBackup maps to IosBackup | EmbeddedContainers.
            if (archives)
            {
                result[Platform.Windows] |= BacklogItem.EmbeddedContainers;
                result[Platform.WindowsPhone] |= BacklogItem.EmbeddedContainers;
                result[Platform.WindowsPhoneSource] |= BacklogItem.EmbeddedContainers;
                result[Platform.AndroidBackup] |= BacklogItem.EmbeddedContainers;
                result[Platform.IosBackup] |= BacklogItem.EmbeddedContainers;
                result[Platform.BlackBerry] |= BacklogItem.EmbeddedContainers;
                result[Platform.BlackBerry] |= BacklogItem.AppleWarrantReturnBackup;
                result[Platform.MAC] |= BacklogItem.EmbeddedContainers;
                result[Platform.Linux] |= BacklogItem.EmbeddedContainers;
                result[Platform.Bada] |= BacklogItem.EmbeddedContainers;
            }

            return result;
        }
    }
}
