// Stand-in for Zaldaro.Application.Search.Locations.LocationInfo, from an assembly that cannot be had here.
// Plain data of a search location; the open file system is not written to JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using DiscUtils;
using Newtonsoft.Json;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Application.Search.Locations
{
    public class LocationInfo : ILocationInfo
    {
        private SourceType _sourceType;
        private bool _sourceTypeSet;

        public LocationInfo()
        {
            Path = new List<string>();
            PhysicalDeviceId = -1;
        }

        /// <summary>Copies every value of another location (the file system object is shared, the path list is copied).</summary>
        public LocationInfo(ILocationInfo other)
            : this()
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            CopyFrom(other);
        }

        public List<string> Path { get; set; }

        public string DriveLabel { get; set; }

        public Platform Platform { get; set; }

        [JsonIgnore]
        public IFileSystem FileSystem { get; set; }

        [JsonIgnore]
        public DiscUtils.FileSystemInfo FileSystemInfo { get; set; }

        public int FileSystemId { get; set; }

        public string FriendlyName { get; set; }

        public LocationSelectItemType Type { get; set; }

        public string VolumeId { get; set; }

        public Guid VolumeShadowCopyId { get; set; }

        public int PhysicalDeviceId { get; set; }

        public string ImagePath { get; set; }

        public string RelativeImagePath { get; set; }

        public string EvidenceNumber { get; set; }

        public string CaseSourcePath { get; set; }

        /// <summary>The kind of case source the location becomes; derived from Type unless set.</summary>
        [JsonIgnore]
        public SourceType SourceType
        {
            get => _sourceTypeSet ? _sourceType : DefaultSourceType();
            set
            {
                _sourceType = value;
                _sourceTypeSet = true;
            }
        }

        public IDecryptionContext DecryptionContext { get; set; }

        public long Size { get; set; }

        public bool IsMountedPartition { get; set; }

        /// <summary>The image path for an image, else the friendly name (a folder, a drive root, a volume name).</summary>
        [JsonIgnore]
        public string SourcePath => !string.IsNullOrEmpty(ImagePath) ? ImagePath : FriendlyName;

        [JsonIgnore]
        public string HierarchicalFriendlyname
        {
            get
            {
                var parent = !string.IsNullOrEmpty(ImagePath) ? System.IO.Path.GetFileName(ImagePath) : null;
                if (string.IsNullOrEmpty(parent) || string.Equals(parent, FriendlyName, StringComparison.Ordinal))
                {
                    return FriendlyName ?? parent;
                }

                return string.IsNullOrEmpty(FriendlyName) ? parent : parent + "\\" + FriendlyName;
            }
        }

        public virtual ILocationInfo Clone()
        {
            return new LocationInfo(this);
        }

        public override string ToString()
        {
            return HierarchicalFriendlyname ?? base.ToString();
        }

        private SourceType DefaultSourceType()
        {
            switch (Type)
            {
                case LocationSelectItemType.Drive:
                    return SourceType.LogicalDrive;
                case LocationSelectItemType.Partition:
                    return IsMountedPartition ? SourceType.LogicalDrive : SourceType.LogicalVolume;
                case LocationSelectItemType.PhysicalDrive:
                case LocationSelectItemType.EntropyOfPhysicalDrive:
                    return string.IsNullOrEmpty(ImagePath) ? SourceType.PhysicalDrive : SourceType.Image;
                case LocationSelectItemType.MemoryImage:
                    return SourceType.Memory;
                case LocationSelectItemType.Folder:
                case LocationSelectItemType.Directory:
                    return SourceType.Folder;
                case LocationSelectItemType.File:
                    return string.IsNullOrEmpty(ImagePath) ? SourceType.File : SourceType.Image;
                case LocationSelectItemType.Unpartitioned:
                case LocationSelectItemType.UnpartitionedFile:
                case LocationSelectItemType.UnpartitionedSpace:
                    return SourceType.UnpartitionedSpace;
                case LocationSelectItemType.VolumeShadowCopy:
                    return SourceType.VolumeShadowCopy;
                default:
                    return SourceType.Image;
            }
        }

        protected void CopyFrom(ILocationInfo other)
        {
            Path = other.Path?.ToList() ?? new List<string>();
            DriveLabel = other.DriveLabel;
            Platform = other.Platform;
            FileSystem = other.FileSystem;
            FileSystemInfo = other.FileSystemInfo;
            FileSystemId = other.FileSystemId;
            FriendlyName = other.FriendlyName;
            Type = other.Type;
            VolumeId = other.VolumeId;
            VolumeShadowCopyId = other.VolumeShadowCopyId;
            PhysicalDeviceId = other.PhysicalDeviceId;
            ImagePath = other.ImagePath;
            RelativeImagePath = other.RelativeImagePath;
            EvidenceNumber = other.EvidenceNumber;
            CaseSourcePath = other.CaseSourcePath;
            if (other is LocationInfo location && !location._sourceTypeSet)
            {
                _sourceTypeSet = false;
            }
            else
            {
                SourceType = other.SourceType;
            }
            DecryptionContext = other.DecryptionContext;
            Size = other.Size;
            IsMountedPartition = other.IsMountedPartition;
        }
    }
}
