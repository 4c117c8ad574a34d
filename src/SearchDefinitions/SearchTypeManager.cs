/*
 * Decides which search types run for a location at a given search level, and which levels a
 * location may offer. GetSearchTypes checks platform first (mobile locations not on NTFS, then
 * Android at Quick level) and otherwise switches on the file system name, yielding types in the
 * order they should be listed. CustomSearchTypesForLocation picks the offered levels from the
 * platform flags, location type and file system. GetSearchTypesForDefinition keeps a user's Custom
 * selection and otherwise recomputes through GetSearchTypes. The only shared state is the image
 * utilities instance given at construction, which only the mobile Full branch reads.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Used to easily determine search types and levels for a location and level.
    /// </summary>
    public sealed class SearchTypeManager : ISearchTypeManager
    {
        /// <summary>
        /// Consulted only when a mobile location is searched at Full level, to choose between Index
        /// plus Thumbnail and Entropy.
        /// </summary>
        private readonly IImageUtilities _imageUtilities;

        /// <summary>
        /// Constructs a new search type manager.
        /// </summary>
        public SearchTypeManager(IImageUtilities imageUtilities)
        {
            // The mobile Full branch calls this field without a null check, so a usable instance
            // is required up front.
            Contract.RequireNotNull(imageUtilities, "imageUtilities");
            _imageUtilities = imageUtilities;
        }

        /// <summary>
        /// Gets the search types for a location based on the search level.
        /// </summary>
        public IEnumerable<SearchType> GetSearchTypes(ILocationInfo loc, SearchLevel customSearchType)
        {
            // A location with no FileSystemInfo gets an empty name, which later selects the ""
            // case (physical drive or no file system) unless the mobile block takes it first.
            // Because the method is an iterator, nothing here runs and a null loc causes no error
            // until the sequence is first enumerated.
            var fileSystemName = loc.FileSystemInfo == null ? string.Empty : loc.FileSystemInfo.Name;

            //Mobile takes precedence over filesystem for location type
            if (PlatformHelper.PlatformIsWithin(loc.Platform, Platform.Mobile) && fileSystemName != "NTFS")
            {
                // Mobile locations handle only Full, Quick and Sector; any other level yields an
                // empty sequence. For example, a mobile location with a FAT file system at Full
                // yields Search, then Index and Thumbnail when the image utilities report the file
                // system as fully supported, or else just Entropy. Mobile locations on NTFS skip
                // this block and use the NTFS switch below.
                switch (customSearchType)
                {
                    case SearchLevel.Full:
                        yield return SearchType.Search;
                        // if mobile supported for full
                        if (_imageUtilities.IsFullySupportedMobileFilesystem(loc.Platform, loc.FileSystemInfo == null ? string.Empty : loc.FileSystemInfo.Name))
                        {
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                        }
                        else
                        {
                            yield return SearchType.Entropy;
                        }
                        break;

                    case SearchLevel.Quick:
                        yield return SearchType.Search;
                        break;

                    case SearchLevel.Sector:
                        yield return SearchType.Entropy;
                        break;
                }

                // Stops mobile locations from also falling into the file-system switch, even when
                // the level produced nothing, as with Triage.
                yield break;
            }

            // Reached only when the mobile block did not run, for example an Android location on
            // NTFS. At Quick level it then yields only Search, instead of the four types the NTFS
            // Quick case would give.
            if (loc.Platform == Platform.Android && customSearchType == SearchLevel.Quick)
            {
                yield return SearchType.Search;
                yield break;
            }

            // Names are matched exactly with case-sensitive string comparison, so a name with
            // different spelling or case falls through to the default branch, which supports only
            // Full and Sector.
            switch (fileSystemName)
            {
                // Unpartitioned level maps to UnpartitionedSpace; every other level, including
                // Quick and Full, maps to a sector-level Entropy pass.
                case "":
                    // physical drive/no partions/no file system case
                    if (customSearchType == SearchLevel.Unpartitioned)
                        yield return SearchType.UnpartitionedSpace;
                    else
                        yield return SearchType.Entropy;
                    break;
                case "HFS+":
                case "HFSX":
                    // HFS+ and HFSX share one table. Quick yields no plain Search, only Analytics
                    // and HFS+ deleted recovery.
                    switch (customSearchType)
                    {
                        // Custom is Full with Analytics inserted after Search.
                        case SearchLevel.Custom:
                            yield return SearchType.Search;
                            yield return SearchType.Analytics;
                            yield return SearchType.DeletedRecoveryHfsPlus;
                            yield return SearchType.MetadataHfsPlus;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            break;
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            yield return SearchType.DeletedRecoveryHfsPlus;
                            yield return SearchType.MetadataHfsPlus;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            break;
                        case SearchLevel.Quick:
                            yield return SearchType.Analytics;
                            yield return SearchType.DeletedRecoveryHfsPlus;
                            break;
                        case SearchLevel.Triage:
                            yield return SearchType.DeletedRecoveryHfsPlus;
                            yield return SearchType.MetadataHfsPlus;
                            yield return SearchType.Search;
                            break;

                        // Can't do Metadata/RecoverOnly here based on the current architecture..
                        // entropy it is.
                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;
                    }
                    break;
                case "NTFS":
                    // Prefetch and EventLaunch are added only when
                    // Platform.Windows.HasFlag(loc.Platform) holds, meaning every flag set in the
                    // location's platform is also set in Windows; a platform value of zero passes
                    // this test as well.
                    switch (customSearchType)
                    {
                        // Custom matches Full except for Analytics after Search; both end with
                        // GenericRegexArtifact.
                        case SearchLevel.Custom:
                            yield return SearchType.Metadata; // undelete/deleted
                            yield return SearchType.DeletedRecovery;
                            yield return SearchType.DeletedMetadataDecoding;
                            yield return SearchType.Search;
                            yield return SearchType.Analytics; // file stat/hash
                            if (Platform.Windows.HasFlag(loc.Platform))
                                yield return SearchType.Prefetch;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            if (Platform.Windows.HasFlag(loc.Platform))
                                yield return SearchType.EventLaunch;
                            yield return SearchType.GenericRegexArtifact;
                            break;

                        case SearchLevel.Full:
                            yield return SearchType.Metadata;
                            yield return SearchType.DeletedRecovery;
                            yield return SearchType.DeletedMetadataDecoding;
                            yield return SearchType.Search;
                            if (Platform.Windows.HasFlag(loc.Platform))
                                yield return SearchType.Prefetch;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            if (Platform.Windows.HasFlag(loc.Platform))
                                yield return SearchType.EventLaunch;
                            yield return SearchType.GenericRegexArtifact;
                            break;

                        // Quick skips Search and Index and limits work to metadata, deleted-file
                        // recovery and Analytics.
                        case SearchLevel.Quick:
                            yield return SearchType.Metadata;
                            yield return SearchType.DeletedRecovery;
                            yield return SearchType.DeletedMetadataDecoding;
                            yield return SearchType.Analytics;
                            break;

                        // Triage adds Search to the Quick metadata steps but omits Analytics,
                        // Index and Thumbnail; EventLaunch is still gated on the Windows platform
                        // test.
                        case SearchLevel.Triage:
                            yield return SearchType.Metadata;
                            yield return SearchType.DeletedRecovery;
                            yield return SearchType.DeletedMetadataDecoding;
                            yield return SearchType.Search;
                            if (Platform.Windows.HasFlag(loc.Platform))
                                yield return SearchType.EventLaunch;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;
                    }
                    break;
                case "ext":
                    // ext, FAT/exFAT, YAFFS and F2FS share one shape: Custom and Full are
                    // identical, Quick and Triage give only Search, Sector gives Entropy and
                    // Unpartitioned gives UnpartitionedSpace. FAT/exFAT and YAFFS add Thumbnail.
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            yield return SearchType.Index;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Quick:
                        case SearchLevel.Triage:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;
                    }
                    break;
                case "FAT":
                case "exFAT":
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Quick:
                        case SearchLevel.Triage:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;
                    }
                    break;
                case "YAFFS":
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            yield return SearchType.Index;
                            yield return SearchType.Thumbnail;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Quick:
                        case SearchLevel.Triage:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;
                    }
                    break;
                case "F2FS":
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            yield return SearchType.Index;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Quick:
                        case SearchLevel.Triage:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Unpartitioned:
                            yield return SearchType.UnpartitionedSpace;
                            break;
                    }
                    break;
                case "APFS":
                    // APFS output depends on whether the location carries path entries. At Custom
                    // or Full, a non-empty Path yields only Search, because the break inside the
                    // if leaves the switch. An empty Path yields DeletedRecoveryApfs and Index
                    // instead, with no Search. Quick and Unpartitioned have no case and yield
                    // nothing.
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            if (loc.Path.Count > 0)
                            {
                                yield return SearchType.Search;
                                break;
                            }
                            yield return SearchType.DeletedRecoveryApfs;
                            yield return SearchType.Index;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Triage:
                            // Triage with an empty Path produces an empty sequence.
                            if (loc.Path.Count > 0)
                            {
                                yield return SearchType.Search;
                            }
                            break;
                    }
                    break;
                case "XFS":
                    // XFS has no Unpartitioned case, so that level yields nothing.
                    switch (customSearchType)
                    {
                        case SearchLevel.Custom:
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;

                        case SearchLevel.Quick:
                        case SearchLevel.Triage:
                            yield return SearchType.Search;
                            break;
                    }
                    break;
                default:
                    // Any file system name not listed above gets Search at Full and Entropy at
                    // Sector; Quick, Triage, Custom and Unpartitioned yield nothing.
                    switch (customSearchType)
                    {
                        case SearchLevel.Full:
                            yield return SearchType.Search;
                            break;

                        case SearchLevel.Sector:
                            yield return SearchType.Entropy;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the valid custom search types for locations.
        /// </summary>
        public IEnumerable<SearchLevel> CustomSearchTypesForLocation(ILocationInfo locInfo)
        {
            // This method is also an iterator, so the ArgumentNullException is raised on the first
            // enumeration, not at the call itself.
            if (locInfo == null)
            {
                throw new ArgumentNullException("locInfo", "The provided location info was null.");
            }

            // HasFlag here tests that every flag in the location's platform is contained in
            // Mobile. Such locations get Full and Quick only when a file system was detected, plus
            // Sector in every case; these are the levels that the mobile branch of GetSearchTypes
            // handles.
            if (Platform.Mobile.HasFlag(locInfo.Platform))
            {
                if (locInfo.FileSystemInfo != null)
                {
                    yield return SearchLevel.Full;
                    yield return SearchLevel.Quick;
                }

                yield return SearchLevel.Sector;
            }
            // physical drive, unpartitioned space or unknown partition with no file system
            else if (locInfo.Type == LocationSelectItemType.PhysicalDrive ||
                     locInfo.Type == LocationSelectItemType.EntropyOfPhysicalDrive ||
                     (locInfo.Type == LocationSelectItemType.Partition && locInfo.FileSystemInfo == null))
            {
                // Locations with nothing to parse get only Sector, which GetSearchTypes serves
                // through the empty-name case with Entropy.
                yield return SearchLevel.Sector;
            }
            else if (locInfo.Type == LocationSelectItemType.Unpartitioned)
            {
                // Unpartitioned regions offer only their own level, which GetSearchTypes maps to
                // UnpartitionedSpace through the empty file system name.
                yield return SearchLevel.Unpartitioned;
            }
            else if (locInfo.Type == LocationSelectItemType.Partition &&
                     locInfo.FileSystemInfo != null &&
                     !FileSystemNames.CanFilesystemBeQuickSearched(locInfo.FileSystemInfo.Name))
            {
                // we can't do anything with this FS a we don't have drivers to
                // understand the FS beyond sector level entropy and string searching.
                yield return SearchLevel.Full;
                yield return SearchLevel.Sector;
                yield return SearchLevel.Triage;
            }
            else
            {
                // Reached by partitions whose file system can be quick-searched, and by any
                // location type not matched above. All five levels are offered, but Unpartitioned
                // is not.
                yield return SearchLevel.Full;
                yield return SearchLevel.Quick;
                yield return SearchLevel.Sector;
                yield return SearchLevel.Triage;
                yield return SearchLevel.Custom;
            }
        }

        /// <summary>
        /// Gets the search types for the given location info and level, assuming that the
        /// search level is custom and the previous search definition was customized by the user.
        /// </summary>
        public IEnumerable<SearchType> GetSearchTypesForDefinition(ILocationInfo locationInfo, SearchLevel searchLevel, IEnumerable<SearchType> requestedLocations)
        {
            // This method is not an iterator, so the level is checked at the call. Custom returns
            // the caller's sequence as the same reference, without checking it against what the
            // location supports. Every other level ignores requestedLocations and recomputes the
            // types from the location.
            switch (searchLevel)
            {
                case SearchLevel.Custom:
                    return requestedLocations;
                default:
                    return GetSearchTypes(locationInfo, searchLevel);
            }
        }
    }
}
