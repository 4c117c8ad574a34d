/*
 * Lists the preset strings a location may be searched with, based on its platform, item type and
 * file system. Mobile platforms get a short fixed list. Other locations are sorted first by item
 * type and then by whether the file system can be quick searched, and each branch returns its own
 * list.
 */
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public sealed class SupportedSearchPresetManager : ISupportedSearchPresetManager
    {
        public IEnumerable<string> PresetsForLocation(ILocationInfo locInfo)
        {
            Contract.RequireNotNull(locInfo, "locInfo");
            List<string> presets = new List<string>();
            // FULL and QUICK are offered only when a file system is known, and SECTOR always is;
            // these are the three presets that the mobile branch of
            // SearchTypePresets.GetSearchTypes accepts.
            if (Platform.AllMobile.HasFlag(locInfo.Platform))
            {
                if (locInfo.FileSystemInfo != null)
                {
                    presets.Add(SearchTypePresets.FULL);
                    presets.Add(SearchTypePresets.QUICK);
                }

                presets.Add(SearchTypePresets.SECTOR);
            }
            else
            {
                // && binds tighter than ||, so any Directory or Drive gets SECTOR alone, while an
                // ImageFile gets it alone only when it has no file system.
                if (locInfo.Type == LocationSelectItemType.Directory || locInfo.Type == LocationSelectItemType.Drive ||
                    locInfo.Type == LocationSelectItemType.ImageFile && locInfo.FileSystemInfo == null)
                {
                    presets.Add(SearchTypePresets.SECTOR);
                    return presets;
                }

                if (locInfo.Type == LocationSelectItemType.UnpartitionedFile)
                {
                    presets.Add(SearchTypePresets.UNPARTITIONED);
                    return presets;
                }

                // Some filesystems can't be quick searched.
                if (locInfo.Type == LocationSelectItemType.ImageFile && locInfo.FileSystemInfo != null && !FileSystemNames.CanFilesystemBeQuickSearched(locInfo.FileSystemInfo.Name))
                {
                    presets.Add(SearchTypePresets.TRIAGE);
                    presets.Add(SearchTypePresets.FULL);
                    presets.Add(SearchTypePresets.SECTOR);
                    return presets;
                }
                // Only this fallback offers CUSTOM, and only the UnpartitionedFile branch offers
                // UNPARTITIONED.
                presets.Add(SearchTypePresets.FULL);
                presets.Add(SearchTypePresets.QUICK);
                presets.Add(SearchTypePresets.TRIAGE);
                presets.Add(SearchTypePresets.SECTOR);
                presets.Add(SearchTypePresets.CUSTOM);
            }

            return presets;
        }
    }
}
