// Stand-in for Zaldaro.Application.Search.Locations.IRootSourceLocationInfo, from an assembly that cannot be had here.
// What a root source (drive, image, folder, volume) is made from.
using System;
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Application.Search.Locations
{
    public interface IRootSourceLocationInfo
    {
        List<string> Path { get; set; }

        string DriveLabel { get; set; }

        Platform Platform { get; set; }

        IFileSystem FileSystem { get; set; }

        string FriendlyName { get; set; }

        string SourcePath { get; }

        string VolumeId { get; set; }

        Guid VolumeShadowCopyId { get; set; }

        LocationSelectItemType Type { get; set; }
    }
}
