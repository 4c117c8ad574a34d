/*
 * Turns a search location into a RootSourceLocation. A single path that is not the root is checked
 * on the search file system to decide between Directory and File, and the container type comes
 * from the search's converted source type. Any other location uses SourcePath, takes its type from
 * the converted source type, and gets an Unknown container.
 */
using System.IO;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public sealed class RootSourceLocationFactory : IRootSourceLocationFactory
    {
        private readonly ISourceTypeHelper _sourceTypeHelper;

        public RootSourceLocationFactory(ISourceTypeHelper sourceTypeHelper)
        {
            Contract.RequireNotNull(sourceTypeHelper, nameof(sourceTypeHelper));

            _sourceTypeHelper = sourceTypeHelper;
        }

        public IRootSourceLocation CreateLocation(ISearchInformation searchInfo, IRootSourceLocationInfo locationInfo)
        {
            string location;
            SourceType locationSourceType;
            SourceType containerSourceType;

            // A null path list, several paths, an empty entry or a lone "\" all fall through to
            // SourcePath.
            if (locationInfo.Path != null && locationInfo.Path.Count == 1 && !string.IsNullOrEmpty(locationInfo.Path[0]) && !locationInfo.Path[0].Equals("\\"))
            {
                // A trailing slash is removed, so "D:\Data\" becomes "D:\Data".
                location = locationInfo.Path[0].TrimEnd('\\');
                containerSourceType = _sourceTypeHelper.ConvertSourceType(searchInfo.SourceType);

                // This branch needs a non-null FileSystem. Directories are checked before files.
                if (searchInfo.FileSystem.DirectoryExists(location))
                {
                    locationSourceType = SourceType.Directory;
                }
                else if (searchInfo.FileSystem.FileExists(location))
                {
                    locationSourceType = SourceType.File;
                }
                else
                {
                    throw new FileNotFoundException($"Specified path for search definition did not exist: {locationInfo.Path[0]}");
                }
            }
            else
            {
                location = locationInfo.SourcePath;
                locationSourceType = _sourceTypeHelper.ConvertSourceType(searchInfo.SourceType);
                containerSourceType = SourceType.Unknown;
            }

            // Only the SourcePath branch can produce PhysicalDisk, because the first branch sets
            // Directory or File.
            if (locationSourceType == SourceType.PhysicalDisk)
            {
                location = "Live System";
            }

            return new RootSourceLocation(location, locationSourceType, containerSourceType);
        }
    }
}
