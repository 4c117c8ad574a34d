/*
 * Maps search preset strings to and from SearchLevel values and display names, and decides which
 * SearchType entries a preset runs for a given location. GetSearchTypes first handles mobile
 * locations and the quick preset on zOS images. It then branches on the location's file system
 * name and, inside each file system, on the preset, also reporting through supportsCustom whether
 * that file system allows a custom selection. The presets offered for a location come from one
 * shared SupportedSearchPresetManager instance. Preset matching in GetSearchTypes and
 * GetNameForPreset is exact and case-sensitive, while PresetToSearchLevel ignores case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public static class SearchTypePresets
    {
        /// <summary>
        /// Preset identifiers are lower-case, and these exact strings are what GetSearchTypes and
        /// GetNameForPreset compare against.
        /// </summary>
        public const string QUICK = "quick";
        public const string TRIAGE = "triage";
        public const string FULL = "full";
        public const string SECTOR = "sector";
        public const string CUSTOM = "custom";
        public const string USER_SELECTED = "userselected";
        public const string UNPARTITIONED = "unpartitioned";

        /// <summary>
        /// Each SearchLevel listed has a distinct preset string, so a lookup in either direction
        /// finds at most one match.
        /// </summary>
        private static readonly Dictionary<SearchLevel, string> _presetsFromSearchLevel = new Dictionary<SearchLevel, string>
        {
            { SearchLevel.Custom,       CUSTOM       },
            { SearchLevel.Full,         FULL         },
            { SearchLevel.Triage,       TRIAGE       },
            { SearchLevel.Quick,        QUICK        },
            { SearchLevel.Sector,       SECTOR       },
            { SearchLevel.Unpartitioned,UNPARTITIONED},
            { SearchLevel.UserSelected, USER_SELECTED}
        };

        /// <summary>
        /// Created once and shared by every call to PresetsForLocation.
        /// </summary>
        private static readonly ISupportedSearchPresetManager _supportedSearchPresetManager = new SupportedSearchPresetManager();
        public static SearchLevel PresetToSearchLevel(string preset)
        {
            // Values are compared case-insensitively, so "FULL" maps to SearchLevel.Full. A string
            // matching no preset makes First throw InvalidOperationException instead of returning
            // a default.
            return _presetsFromSearchLevel.First(x => x.Value.Equals(preset, StringComparison.OrdinalIgnoreCase)).Key;
        }

        public static bool TryGetPresetForSearchLevel(SearchLevel searchLevel, out string preset)
        {
            // Returns false, with a null preset, for a SearchLevel that is not in the table.
            return _presetsFromSearchLevel.TryGetValue(searchLevel, out preset);
        }

        public static string GetNameForPreset(string preset)
        {
            // Unlike PresetToSearchLevel, this switch compares exactly, so "Quick" with a capital
            // letter falls to the default and throws.
            switch (preset)
            {
                case CUSTOM: return "Custom";
                case QUICK: return "Quick";
                case TRIAGE: return "Triage";
                case FULL: return "Full";
                case SECTOR: return "Sector Level";
                case USER_SELECTED: return "Files & Folders";
                case UNPARTITIONED: return "Unpartitioned";
                default: throw new NotImplementedException("The preset '" + preset + "' is not implemented.");
            }
        }

        /// <summary>
        /// Delegates to the shared manager, which decides the presets for each location type.
        /// </summary>
        public static IEnumerable<string> PresetsForLocation(ILocationInfo locInfo)
        {
            return _supportedSearchPresetManager.PresetsForLocation(locInfo);
        }

        public static List<SearchType> GetSearchTypes(ILocationInfo loc, string preset, IImageUtilities imageUtilities)
        {
            bool ignoreSupportsCustom;
            // Delegates to the overload below and discards whether custom selection is supported.
            return GetSearchTypes(loc, preset, imageUtilities, out ignoreSupportsCustom);
        }

        /// <summary>
        /// Builds a new list of search types for a location and preset, keeping the order in which
        /// entries are added. An unrecognised preset throws only on the mobile path; on the other
        /// paths it leaves the list empty. supportsCustom is assigned on every path and depends on
        /// the platform and file system, never on the preset.
        /// </summary>
        public static List<SearchType> GetSearchTypes(ILocationInfo loc, string preset, IImageUtilities imageUtilities, out bool supportsCustom)
        {
            Contract.RequireNotNull(loc, "loc");
            Contract.RequireNotNull(imageUtilities, "imageUtilities");

            var searchTypes = new List<SearchType>();
            // An absent FileSystemInfo becomes the empty name, which selects the "" case below,
            // where only carving search types are chosen.
            string locFsName = loc.FileSystemInfo == null ? string.Empty : loc.FileSystemInfo.Name;

            // Mobile locations use a separate, smaller table and return early. A mobile location
            // whose file system is named NTFS skips this branch and is handled by the NTFS case
            // below.
            if (loc.Platform.PlatformIsWithin(Platform.AllMobile) && locFsName != "NTFS") // hack for legacy windows image ntfs partition on mobile image
            {
                switch (preset)
                {
                    case FULL:
                        searchTypes.Add(SearchType.Hasher);
                        // For a fully supported mobile file system, FULL yields Hasher,
                        // ExtensionMismatch and FileHash; otherwise it yields Hasher and
                        // UnallocatedFileCarving.
                        if (imageUtilities.IsFullySupportedMobileFilesystem(loc.Platform, loc.FileSystemInfo == null ? string.Empty : loc.FileSystemInfo.Name))
                        {
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                        }
                        else
                        {
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                        }
                        break;
                    case QUICK:
                        // QUICK on mobile is Hasher alone, and the mobile path never allows custom
                        // selection.
                        searchTypes.Add(SearchType.Hasher);
                        break;
                    case SECTOR:
                        searchTypes.Add(SearchType.UnallocatedFileCarving);
                        break;
                    default:
                        // Mobile handles only FULL, QUICK and SECTOR, so any other preset,
                        // including CUSTOM and TRIAGE, throws here.
                        throw new NotSupportedException("The preset type '" + preset + "' is not supported for mobile.");
                }
                supportsCustom = false;

                return searchTypes;
            }

            // Only QUICK is special-cased on a zOS image; other presets on zOS continue into the
            // file system switch below.
            if (loc.Platform == Platform.zOSImage && preset.Equals(QUICK))
            {
                searchTypes.Add(SearchType.Hasher);
                supportsCustom = false;
                return searchTypes;
            }
            // File system names are compared exactly, so a name spelled differently from every
            // case, such as "ntfs" in lower case, lands in the default branch.
            switch (locFsName)
            {
                case "":
                    // Any preset except UNPARTITIONED, including FULL and QUICK, carves
                    // unallocated space here.
                    if (preset.Equals(UNPARTITIONED))
                    {
                        searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                    }
                    else
                    {
                        searchTypes.Add(SearchType.UnallocatedFileCarving);
                    }
                    supportsCustom = false;
                    break;

                // QUICK is the only HFS preset without Hasher; it uses Keyword instead. CUSTOM
                // holds every type found in FULL and QUICK.
                case "HFS+":
                case "HFSX":
                    switch (preset)
                    {
                        case FULL:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.MacArtifacts);
                            searchTypes.Add(SearchType.UnallocatedClusters);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            break;
                        case QUICK:
                            searchTypes.Add(SearchType.Keyword);
                            searchTypes.Add(SearchType.MacArtifacts);
                            break;
                        case TRIAGE:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.UnallocatedClusters);
                            searchTypes.Add(SearchType.MacArtifacts);
                            break;
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.Keyword);
                            searchTypes.Add(SearchType.MacArtifacts);
                            searchTypes.Add(SearchType.UnallocatedClusters);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            break;
                        // Wherever they are handled, SECTOR always means UnallocatedFileCarving
                        // and UNPARTITIONED always means UnpartitionedSourceCarving.
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                    }
                    supportsCustom = true;
                    break;

                case "NTFS":
                    switch (preset)
                    {
                        // RegistryHive and PagefileSwapfile depend on the platform check below.
                        // Without them FULL gives seven types: NtfsMft, Ntfs, NtfsMetadata,
                        // Hasher, ExtensionMismatch, FileHash and MemoryProfiling.
                        case FULL:
                            searchTypes.Add(SearchType.NtfsMft);
                            searchTypes.Add(SearchType.Ntfs);
                            searchTypes.Add(SearchType.NtfsMetadata);
                            searchTypes.Add(SearchType.Hasher);
                            // HasFlag is called on the group, so it is true when every bit of
                            // loc.Platform is also set in AnyNotEncryptedSourceWindows.
                            if (Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform))
                            {
                                searchTypes.Add(SearchType.RegistryHive);
                            }
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            if (Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform))
                            {
                                searchTypes.Add(SearchType.PagefileSwapfile);
                            }
                            searchTypes.Add(SearchType.MemoryProfiling);
                            break;
                        // CUSTOM is FULL with Keyword inserted after Hasher.
                        case CUSTOM:
                            searchTypes.Add(SearchType.NtfsMft);
                            searchTypes.Add(SearchType.Ntfs);
                            searchTypes.Add(SearchType.NtfsMetadata);
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.Keyword);
                            if (Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform))
                            {
                                searchTypes.Add(SearchType.RegistryHive);
                            }
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            if (Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform))
                            {
                                searchTypes.Add(SearchType.PagefileSwapfile);
                            }
                            searchTypes.Add(SearchType.MemoryProfiling);
                            break;
                        case QUICK:
                            searchTypes.Add(SearchType.NtfsMft);
                            searchTypes.Add(SearchType.Ntfs);
                            searchTypes.Add(SearchType.NtfsMetadata);
                            searchTypes.Add(SearchType.Keyword);
                            break;
                        // TRIAGE keeps the three Ntfs types and Hasher, and adds PagefileSwapfile
                        // under the same platform condition.
                        case TRIAGE:
                            searchTypes.Add(SearchType.NtfsMft);
                            searchTypes.Add(SearchType.Ntfs);
                            searchTypes.Add(SearchType.NtfsMetadata);
                            searchTypes.Add(SearchType.Hasher);
                            if (Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform))
                            {
                                searchTypes.Add(SearchType.PagefileSwapfile);
                            }
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                    }
                    // On NTFS, custom selection is offered only when the platform is exactly
                    // DirectFileWindows.
                    supportsCustom = loc.Platform == Platform.DirectFileWindows;
                    break;

                // FULL and CUSTOM give the same pair here, and QUICK and TRIAGE both give Hasher
                // alone.
                case "ext":
                    switch (preset)
                    {
                        case FULL:
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        case QUICK:
                        case TRIAGE:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                    }
                    supportsCustom = true;
                    break;

                // FAT uses the same presets as ext with FileHash added to FULL and CUSTOM, but
                // supportsCustom depends on the platform instead of being fixed.
                case "FAT":
                case "exFAT":
                    switch (preset)
                    {
                        case FULL:
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        case QUICK:
                        case TRIAGE:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                    }
                    supportsCustom = Platform.AnyNotEncryptedSourceWindows.HasFlag(loc.Platform);
                    break;

                // This is the same table as FAT, but supportsCustom is always true.
                case "YAFFS":
                    switch (preset)
                    {
                        case FULL:
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            searchTypes.Add(SearchType.FileHash);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        case QUICK:
                        case TRIAGE:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                    }
                    supportsCustom = true;
                    break;

                // This is the same table as ext, with no FileHash.
                case "F2FS":
                    switch (preset)
                    {
                        case FULL:
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            searchTypes.Add(SearchType.ExtensionMismatch);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        case QUICK:
                        case TRIAGE:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case UNPARTITIONED:
                            searchTypes.Add(SearchType.UnpartitionedSourceCarving);
                            break;
                    }
                    supportsCustom = true;
                    break;

                // A location with a non-empty Path gets only Hasher, while an empty Path gets
                // ApfsArtifacts and ExtensionMismatch instead. QUICK and UNPARTITIONED are not
                // handled, so they return an empty list.
                case "APFS":
                    switch (preset)
                    {
                        case FULL:
                        case CUSTOM:
                            if (loc.Path.Count > 0)
                            {   
                                searchTypes.Add(SearchType.Hasher);
                            }
                            else
                            {
                                searchTypes.Add(SearchType.ApfsArtifacts);
                                searchTypes.Add(SearchType.ExtensionMismatch);
                            }
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                        // With an empty Path, TRIAGE adds nothing and the list comes back empty.
                        case TRIAGE:
                            if (loc.Path.Count > 0)
                            {
                                searchTypes.Add(SearchType.Hasher);
                            }
                            break;
                    }
                    supportsCustom = true;
                    break;

                // Every file-level preset collapses to Hasher. UNPARTITIONED is not handled and
                // yields an empty list.
                case "XFS":

                    switch (preset)
                    {
                        case QUICK:
                        case TRIAGE:
                        case FULL:
                        case CUSTOM:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                    }
                    supportsCustom = true;
                    break;

                // Unlisted file systems get only FULL (Hasher) and SECTOR (carving); any other
                // preset returns an empty list, with supportsCustom false.
                default:
                    switch (preset)
                    {
                        case FULL:
                            searchTypes.Add(SearchType.Hasher);
                            break;
                        case SECTOR:
                            searchTypes.Add(SearchType.UnallocatedFileCarving);
                            break;
                    }
                    supportsCustom = false;
                    break;
            }

            return searchTypes;
        }
    }
}
