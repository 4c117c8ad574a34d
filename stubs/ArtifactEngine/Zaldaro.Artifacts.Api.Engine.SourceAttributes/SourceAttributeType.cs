// Stand-in for Zaldaro.Artifacts.Api.Engine.SourceAttributes.SourceAttributeType, from an assembly that cannot be had here.
// A named kind of source attribute; the well-known kinds are static fields, others are made from a name and an id.
using System;

namespace Zaldaro.Artifacts.Api.Engine.SourceAttributes
{
    public sealed class SourceAttributeType : IEquatable<SourceAttributeType>
    {
        public static readonly SourceAttributeType None = Known(nameof(None), 0);
        public static readonly SourceAttributeType Unknown = Known(nameof(Unknown), 1);
        public static readonly SourceAttributeType ApfsDateAddedTimestamp = Known(nameof(ApfsDateAddedTimestamp), 2);
        public static readonly SourceAttributeType ApfsInodeId = Known(nameof(ApfsInodeId), 3);
        public static readonly SourceAttributeType AtlasEvidenceId = Known(nameof(AtlasEvidenceId), 4);
        public static readonly SourceAttributeType AtlasEvidenceTitle = Known(nameof(AtlasEvidenceTitle), 5);
        public static readonly SourceAttributeType ChangedTimestamp = Known(nameof(ChangedTimestamp), 6);
        public static readonly SourceAttributeType ChildCount = Known(nameof(ChildCount), 7);
        public static readonly SourceAttributeType ClusterCount = Known(nameof(ClusterCount), 8);
        public static readonly SourceAttributeType ClusterOffset = Known(nameof(ClusterOffset), 9);
        public static readonly SourceAttributeType CreationTimestamp = Known(nameof(CreationTimestamp), 10);
        public static readonly SourceAttributeType CredentialStorePath = Known(nameof(CredentialStorePath), 11);
        public static readonly SourceAttributeType Deleted = Known(nameof(Deleted), 12);
        public static readonly SourceAttributeType DeletedTimestamp = Known(nameof(DeletedTimestamp), 13);
        public static readonly SourceAttributeType DriveLetter = Known(nameof(DriveLetter), 14);
        public static readonly SourceAttributeType EvidenceDescription = Known(nameof(EvidenceDescription), 15);
        public static readonly SourceAttributeType FileAttribute = Known(nameof(FileAttribute), 16);
        public static readonly SourceAttributeType FileSystem = Known(nameof(FileSystem), 17);
        public static readonly SourceAttributeType IsUserAccessible = Known(nameof(IsUserAccessible), 18);
        public static readonly SourceAttributeType LastAccessTimestamp = Known(nameof(LastAccessTimestamp), 19);
        public static readonly SourceAttributeType LastModifiedTimestamp = Known(nameof(LastModifiedTimestamp), 20);
        public static readonly SourceAttributeType LogicalFileSize = Known(nameof(LogicalFileSize), 21);
        public static readonly SourceAttributeType MD5Hash = Known(nameof(MD5Hash), 22);
        public static readonly SourceAttributeType MemoryProfile = Known(nameof(MemoryProfile), 23);
        public static readonly SourceAttributeType MimeType = Known(nameof(MimeType), 24);
        public static readonly SourceAttributeType NtfsMftEntryModifiedTime = Known(nameof(NtfsMftEntryModifiedTime), 25);
        public static readonly SourceAttributeType NtfsMftParentRecordNumber = Known(nameof(NtfsMftParentRecordNumber), 26);
        public static readonly SourceAttributeType NtfsMftRecordNumber = Known(nameof(NtfsMftRecordNumber), 27);
        public static readonly SourceAttributeType NtfsSecurityId = Known(nameof(NtfsSecurityId), 28);
        public static readonly SourceAttributeType OriginalLocation = Known(nameof(OriginalLocation), 29);
        public static readonly SourceAttributeType PhysicalFileSize = Known(nameof(PhysicalFileSize), 30);
        public static readonly SourceAttributeType PhysicalLocation = Known(nameof(PhysicalLocation), 31);
        public static readonly SourceAttributeType PhysicalSector = Known(nameof(PhysicalSector), 32);
        public static readonly SourceAttributeType RelativeOriginalLocation = Known(nameof(RelativeOriginalLocation), 33);
        public static readonly SourceAttributeType SHA1Hash = Known(nameof(SHA1Hash), 34);
        public static readonly SourceAttributeType SHA256Hash = Known(nameof(SHA256Hash), 35);
        public static readonly SourceAttributeType ScanPlatformType = Known(nameof(ScanPlatformType), 36);
        public static readonly SourceAttributeType Unallocated = Known(nameof(Unallocated), 37);
        public static readonly SourceAttributeType UniqueDeletedFileId = Known(nameof(UniqueDeletedFileId), 38);

        public SourceAttributeType(string name, Guid id)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A source attribute type needs a name.", nameof(name));
            }

            Name = name;
            Id = id;
        }

        public string Name { get; }

        public Guid Id { get; }

        public bool Equals(SourceAttributeType other) => !(other is null) && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as SourceAttributeType);

        public override int GetHashCode() => Id.GetHashCode();

        /// <summary>The name, which is what the case stores as the attribute name.</summary>
        public override string ToString() => Name;

        private static SourceAttributeType Known(string name, int number)
        {
            return new SourceAttributeType(name, new Guid(number, 0x5a7e, 0x4c1d, 0x9b, 0x2e, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66));
        }
    }
}
