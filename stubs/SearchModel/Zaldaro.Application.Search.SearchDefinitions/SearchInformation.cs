// Stand-in for Zaldaro.Application.Search.SearchDefinitions.SearchInformation, from an assembly that cannot be had here.
// The search information of one location, plus the per-work-item state (stream and buffer offset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Io.Filesystems.Api;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    public class SearchInformation : ISearchInformation
    {
        /// <summary>Source types searched as raw data (disks, images, memory) rather than as files.</summary>
        private static readonly HashSet<string> PhysicalSourceTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Image", "Physical", "PhysicalDisk", "PhysicalDrive", "Device", "Clone", "DigitalClone", "RemoteImage",
            "Memory", "RawMemory", "Hiberfil", "UnallocatedClusters", "UnpartitionedSpace", "Volume", "LogicalVolume"
        };

        private string _name;

        /// <param name="sourceType">The type of the location searched.</param>
        /// <param name="fileSystems">The file systems of the location; the first one is searched.</param>
        /// <param name="scanInformation">The scan's explored state, shared by all its searches.</param>
        public SearchInformation(SourceType sourceType, IEnumerable<IFileSystem> fileSystems, IScanInformation<ISource> scanInformation)
        {
            SourceType = sourceType;
            FileSystems = (fileSystems ?? Enumerable.Empty<IFileSystem>()).Where(fs => fs != null).ToList();
            ScanInformation = scanInformation ?? throw new ArgumentNullException(nameof(scanInformation));
            PathToSnapshotMapping = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            SectorSize = 512;
        }

        /// <summary>A copy for one work item, so worker threads do not share the path, current source or stream.</summary>
        /// <param name="other">The search information to copy.</param>
        /// <param name="shareStream">True to copy the stream and buffer offset as well; false starts with none.</param>
        public SearchInformation(ISearchInformation other, bool shareStream)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            ScanInformation = other.ScanInformation;
            SourceType = other.SourceType;
            Platform = other.Platform;
            EvidenceNumber = other.EvidenceNumber;
            _name = other.Name;
            InitialSource = other.InitialSource;
            PathToSnapshotMapping = other.PathToSnapshotMapping;
            FileHashListOptions = other.FileHashListOptions;
            VolumeInfo = other.VolumeInfo;
            Type = other.Type;
            Path = other.Path;
            FileFolderSourcePrefix = other.FileFolderSourcePrefix;
            OriginalSource = other.OriginalSource;
            CurrentSource = other.CurrentSource;
            CaseInfo = other.CaseInfo;
            Scan = other.Scan;

            if (other is SearchInformation info)
            {
                FileSystems = info.FileSystems;
                FileSystemProvider = info.FileSystemProvider;
                Disk = info.Disk;
                ImageName = info.ImageName;
                SectorSize = info.SectorSize;
                if (shareStream)
                {
                    Stream = info.Stream;
                    BufferOffset = info.BufferOffset;
                }
            }
            else
            {
                FileSystems = other.FileSystem == null ? new List<IFileSystem>() : new List<IFileSystem> { other.FileSystem };
                SectorSize = 512;
            }
        }

        public IScanInformation<ISource> ScanInformation { get; }

        /// <summary>All file systems of the location.</summary>
        public IReadOnlyList<IFileSystem> FileSystems { get; }

        public IFileSystem FileSystem => FileSystems.Count > 0 ? FileSystems[0] : null;

        public IThreadSafeFileSystemProvider FileSystemProvider { get; set; }

        public IVirtualDisk Disk { get; set; }

        public IVolumeInfo VolumeInfo { get; set; }

        public SourceType SourceType { get; }

        public Platform Platform { get; set; }

        public bool IsMobile => PlatformHelper.PlatformIsWithin(Platform, Platform.AllMobile);

        /// <summary>True unless the location is searched as raw data (a disk, image or memory).</summary>
        public bool IsLogical => !PhysicalSourceTypes.Contains(SourceType.ToString());

        public string EvidenceNumber { get; set; }

        public string Name
        {
            get => _name ?? InitialSource;
            set => _name = value;
        }

        public string InitialSource { get; set; }

        /// <summary>The path of the image searched, if any.</summary>
        public string ImageName { get; set; }

        public IDictionary<string, string> PathToSnapshotMapping { get; set; }

        public FileHashListOptions FileHashListOptions { get; set; }

        /// <summary>Bytes per sector of the disk searched.</summary>
        public int SectorSize { get; set; }

        public SearchType Type { get; set; }

        public string Path { get; set; }

        public string FileFolderSourcePrefix { get; set; }

        public ISource OriginalSource { get; set; }

        public ISource CurrentSource { get; set; }

        public Zaldaro.Model.Case.ICaseInfo CaseInfo { get; set; }

        public IScan Scan { get; set; }

        /// <summary>The stream a work item reads.</summary>
        public Stream Stream { get; set; }

        /// <summary>Where in Stream the work item's buffer starts.</summary>
        public long BufferOffset { get; set; }

        public bool SourceExists(string path)
        {
            return ScanInformation.ExploredSources.Contains(path);
        }

        public ISource GetSourceByPath(string path)
        {
            return ScanInformation.ExploredSources.GetSourceByPath(path);
        }

        public string FormatSourceString(string path)
        {
            if (string.IsNullOrEmpty(InitialSource))
            {
                return path ?? string.Empty;
            }

            if (string.IsNullOrEmpty(path))
            {
                return InitialSource;
            }

            return InitialSource.TrimEnd('\\', '/') + "\\" + path.TrimStart('\\', '/');
        }
    }
}
