// Stand-in for Zaldaro.Application.Search.Locations.ILocationInfo, from an assembly that cannot be had here.
// A location chosen for a search: a drive, a volume, an image, a folder or a file, and the file system opened on it.
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Application.Search.Locations
{
    public interface ILocationInfo : IRootSourceLocationInfo
    {
        DiscUtils.FileSystemInfo FileSystemInfo { get; set; }

        int FileSystemId { get; set; }

        int PhysicalDeviceId { get; set; }

        string ImagePath { get; set; }

        string RelativeImagePath { get; set; }

        string EvidenceNumber { get; set; }

        string CaseSourcePath { get; set; }

        /// <summary>The friendly name under the name of the image or drive that holds it, as a path.</summary>
        string HierarchicalFriendlyname { get; }

        SourceType SourceType { get; set; }

        IDecryptionContext DecryptionContext { get; set; }

        long Size { get; set; }

        bool IsMountedPartition { get; set; }

        ILocationInfo Clone();
    }
}
