/*
 * Finds or creates the case source for a selected location under a parent source. The location can
 * be a partition, a volume shadow copy, unpartitioned space or a directory. Each source is keyed
 * by the parent's explored path joined with a name, and the explored-source collection serves as a
 * cache, so a location seen before is returned without touching the case. New sources are created
 * through the source manager, registered in the collection, and, for logical volumes, given
 * file-system and drive attributes. All of this runs inside a single case data store update.
 */
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Manager;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public sealed class LocationToSourceConverter : ILocationToSourceConverter
    {
        /// <summary>
        /// Serves as the key name, the value and the display name of every unpartitioned-space
        /// source.
        /// </summary>
        private const string UNPARTITIONED_SPACE = "Unpartitioned Space";

        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly IManagerProvider _managerProvider;
        private readonly IDataStore _caseDataStore;

        public LocationToSourceConverter(ISourcePathProvider sourcePathProvider, IDataStore caseDataStore, IManagerProvider managerProvider)
        {
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(caseDataStore, nameof(caseDataStore));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));

            _sourcePathProvider = sourcePathProvider;
            _caseDataStore = caseDataStore;
            _managerProvider = managerProvider;
        }

        public IOptional<ISource> CreateSourceForLocation(ISource parent, IExploredSourceCollection<ISource> exploredSources, IRootSourceLocationInfo locationInfo)
        {
            // The finally block ends the update on every path out of the method, including the
            // early returns and thrown exceptions.
            _caseDataStore.BeginUpdate();
            try
            {
                ISource volumeIdSource = null;
                string sourceKey = GenerateSourceKey(exploredSources, locationInfo, parent);
                // GenerateSourceKey returns null for location types it does not handle. Such a
                // location skips this lookup and also gets no source from AddChildSource.
                if (sourceKey != null && exploredSources.Contains(sourceKey))
                {
                    return Optional.Some(exploredSources.GetSourceByPath(sourceKey));
                }

                // Before creating a partition, it reuses a logical volume the parent already has.
                // A match is any volume whose value equals the location's VolumeId or
                // FriendlyName. This step runs only when the location's first path element is
                // non-empty and not a single backslash.
                if (locationInfo.Type == LocationSelectItemType.Partition && LocationInfoPathIsNotNullOrEmpty(locationInfo) && !locationInfo.Path.First().Equals("\\"))
                {
                    volumeIdSource = _managerProvider.Source.GetDirectDescendants(parent).FirstOrDefault(s => s.SourceType == SourceType.LogicalVolume && (s.Value == locationInfo.VolumeId || s.Value == locationInfo.FriendlyName));

                    if (volumeIdSource != null)
                    {
                        // The reused volume is registered under the new key so that the next call
                        // finds it at the cache check above.
                        exploredSources.AddSource(sourceKey, volumeIdSource);
                        return Optional.Some(volumeIdSource);
                    }
                }

                ISource source = AddChildSource(locationInfo, exploredSources, parent, sourceKey);

                return Optional.IfNotDefault(source);
            }
            finally
            {
                _caseDataStore.EndUpdate();
            }
        }

        /// <summary>
        /// Joins the parent's explored path with a name chosen by location type. A partition or
        /// shadow copy uses VolumeId, falling back to FriendlyName; for parent path "Image1" and
        /// VolumeId "Vol2" the key is CombinePaths("Image1", "Vol2"). Unpartitioned space uses the
        /// fixed name, and a directory uses FriendlyName. Any other type returns null.
        /// </summary>
        private string GenerateSourceKey(IExploredSourceCollection<ISource> exploredSources, IRootSourceLocationInfo locationInfo, ISource parent)
        {
            string sourceKey = null;

            switch (locationInfo.Type)
            {
                case LocationSelectItemType.Partition:
                case LocationSelectItemType.VolumeShadowCopy:
                    {
                        sourceKey = PathHelper.CombinePaths(exploredSources.GetPathBySource(parent), locationInfo.VolumeId ?? locationInfo.FriendlyName);
                        break;
                    }
                case LocationSelectItemType.Unpartitioned:
                    {
                        sourceKey = PathHelper.CombinePaths(exploredSources.GetPathBySource(parent), UNPARTITIONED_SPACE);
                        break;
                    }
                case LocationSelectItemType.Directory:
                    {
                        sourceKey = PathHelper.CombinePaths(exploredSources.GetPathBySource(parent), locationInfo.FriendlyName);
                        break;
                    }
            }

            return sourceKey;
        }

        /// <summary>
        /// Adds nothing when the location has no file system, even if DriveLabel is set. Otherwise
        /// it adds each non-empty value: the file system's friendly name, and the drive label,
        /// which is stored as the DriveLetter attribute.
        /// </summary>
        private void WriteAttributesForPartition(ISource source, IRootSourceLocationInfo locationInfo, IManagerProvider managerProvider)
        {
            if ((locationInfo.FileSystem == null))
            {
                return;
            }

            if (!string.IsNullOrEmpty(locationInfo.FileSystem.FriendlyName))
            {
                managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.FileSystem, locationInfo.FileSystem.FriendlyName);
            }

            if (!string.IsNullOrEmpty(locationInfo.DriveLabel))
            {
                managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.DriveLetter, locationInfo.DriveLabel);
            }
        }

        /// <summary>
        /// Creates the child source through the source manager, using a path formatted from the
        /// parent's flat source path. It then registers the source under sourceKey in the explored
        /// sources. For any type not listed here it returns null and registers nothing.
        /// </summary>
        private ISource AddChildSource(IRootSourceLocationInfo locationInfo, IExploredSourceCollection<ISource> exploredSources, ISource parent, string sourceKey)
        {
            ISource source = null;
            string parentPath = _managerProvider.Source.GetFlatSourcePathById(parent.SourceId);

            switch (locationInfo.Type)
            {
                case LocationSelectItemType.Partition:
                case LocationSelectItemType.VolumeShadowCopy:
                    {
                        // Key generation can fall back to FriendlyName, but creating a volume
                        // still needs VolumeId. A partition that has only a friendly name throws
                        // here.
                        if (string.IsNullOrEmpty(locationInfo.VolumeId))
                        {
                            throw new System.ArgumentException("Volume ID must be set for logical volume locations");
                        }

                        source = _managerProvider.Source.AddChildSource(parent, SourceType.LogicalVolume, locationInfo.VolumeId, locationInfo.FriendlyName, _sourcePathProvider.FormatChildSourcePath(parentPath, locationInfo.FriendlyName, SourceType.LogicalVolume));
                        exploredSources.AddSource(sourceKey, source);

                        WriteAttributesForPartition(source, locationInfo, _managerProvider);
                        break;
                    }
                case LocationSelectItemType.Unpartitioned:
                    {
                        source = _managerProvider.Source.AddChildSource(parent, SourceType.UnpartitionedSpace, UNPARTITIONED_SPACE, UNPARTITIONED_SPACE, _sourcePathProvider.FormatChildSourcePath(parentPath, UNPARTITIONED_SPACE, SourceType.UnpartitionedSpace));
                        exploredSources.AddSource(sourceKey, source);
                        break;
                    }
                case LocationSelectItemType.Directory:
                    {
                        // A directory source stores the shadow copy id, converted to text, as its
                        // value, and uses FriendlyName for display.
                        source = _managerProvider.Source.AddChildSource(parent, SourceType.Folder, locationInfo.VolumeShadowCopyId.ToString(), locationInfo.FriendlyName, _sourcePathProvider.FormatChildSourcePath(parentPath, locationInfo.FriendlyName, SourceType.Folder));
                        exploredSources.AddSource(sourceKey, source);
                        break;
                    }
            }

            return source;
        }

        /// <summary>
        /// True only when Path is non-null, has at least one element and its first element is
        /// non-empty.
        /// </summary>
        private bool LocationInfoPathIsNotNullOrEmpty(IRootSourceLocationInfo locationInfo)
        {
            return locationInfo.Path != null && locationInfo.Path.Count > 0 && !string.IsNullOrEmpty(locationInfo.Path.First());
        }
    }
}
