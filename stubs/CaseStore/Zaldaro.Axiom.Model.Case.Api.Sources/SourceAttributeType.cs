// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.SourceAttributeType, from an assembly that cannot be had here.
// The type of a source attribute: a name (stored as the attribute's name) and an id.
using System;
using System.Collections.Generic;
using DiscUtils.Sources.Attributes;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public sealed class SourceAttributeType : ISourceAttributeType, IEquatable<SourceAttributeType>
    {
        public static readonly SourceAttributeType ApfsDateAddedTimestamp = Known(nameof(ApfsDateAddedTimestamp));

        public static readonly SourceAttributeType ApfsInodeId = Known(nameof(ApfsInodeId));

        public static readonly SourceAttributeType AtlasEvidenceId = Known(nameof(AtlasEvidenceId));

        public static readonly SourceAttributeType AtlasEvidenceTitle = Known(nameof(AtlasEvidenceTitle));

        public static readonly SourceAttributeType ChangedTimestamp = Known(nameof(ChangedTimestamp));

        public static readonly SourceAttributeType ChildCount = Known(nameof(ChildCount));

        public static readonly SourceAttributeType ClusterCount = Known(nameof(ClusterCount));

        public static readonly SourceAttributeType ClusterOffset = Known(nameof(ClusterOffset));

        public static readonly SourceAttributeType CreationTimestamp = Known(nameof(CreationTimestamp));

        public static readonly SourceAttributeType CredentialStorePath = Known(nameof(CredentialStorePath));

        public static readonly SourceAttributeType Deleted = Known(nameof(Deleted));

        public static readonly SourceAttributeType DeletedTimestamp = Known(nameof(DeletedTimestamp));

        public static readonly SourceAttributeType DriveLetter = Known(nameof(DriveLetter));

        public static readonly SourceAttributeType EvidenceDescription = Known(nameof(EvidenceDescription));

        public static readonly SourceAttributeType FileAttribute = Known(nameof(FileAttribute));

        public static readonly SourceAttributeType FileSystem = Known(nameof(FileSystem));

        public static readonly SourceAttributeType IsUserAccessible = Known(nameof(IsUserAccessible));

        public static readonly SourceAttributeType LastAccessTimestamp = Known(nameof(LastAccessTimestamp));

        public static readonly SourceAttributeType LastModifiedTimestamp = Known(nameof(LastModifiedTimestamp));

        public static readonly SourceAttributeType LogicalFileSize = Known(nameof(LogicalFileSize));

        public static readonly SourceAttributeType MD5Hash = Known(nameof(MD5Hash));

        public static readonly SourceAttributeType MemoryProfile = Known(nameof(MemoryProfile));

        public static readonly SourceAttributeType MimeType = Known(nameof(MimeType));

        public static readonly SourceAttributeType None = Known(nameof(None));

        public static readonly SourceAttributeType NtfsMftEntryModifiedTime = Known(nameof(NtfsMftEntryModifiedTime));

        public static readonly SourceAttributeType NtfsMftParentRecordNumber = Known(nameof(NtfsMftParentRecordNumber));

        public static readonly SourceAttributeType NtfsMftRecordNumber = Known(nameof(NtfsMftRecordNumber));

        public static readonly SourceAttributeType NtfsSecurityId = Known(nameof(NtfsSecurityId));

        public static readonly SourceAttributeType OriginalLocation = Known(nameof(OriginalLocation));

        public static readonly SourceAttributeType PhysicalFileSize = Known(nameof(PhysicalFileSize));

        public static readonly SourceAttributeType PhysicalLocation = Known(nameof(PhysicalLocation));

        public static readonly SourceAttributeType PhysicalSector = Known(nameof(PhysicalSector));

        public static readonly SourceAttributeType RelativeOriginalLocation = Known(nameof(RelativeOriginalLocation));

        public static readonly SourceAttributeType SHA1Hash = Known(nameof(SHA1Hash));

        public static readonly SourceAttributeType SHA256Hash = Known(nameof(SHA256Hash));

        public static readonly SourceAttributeType ScanPlatformType = Known(nameof(ScanPlatformType));

        public static readonly SourceAttributeType Unallocated = Known(nameof(Unallocated));

        public static readonly SourceAttributeType UniqueDeletedFileId = Known(nameof(UniqueDeletedFileId));

        public static readonly SourceAttributeType Unknown = Known(nameof(Unknown));
        public SourceAttributeType(string name, Guid id)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Id = id;
        }

        public string Name { get; }

        public Guid Id { get; }

        /// <summary>Case attribute types carry no display categories.</summary>
        public IReadOnlyCollection<SourceAttributeCategories> Categories { get; } = new SourceAttributeCategories[0];

        public bool Equals(SourceAttributeType other)
        {
            return other != null && Id == other.Id && Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SourceAttributeType);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>A built-in type: its id is derived from its name, so it is the same in every run.</summary>
        private static SourceAttributeType Known(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new SourceAttributeType(name, new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("SourceAttributeType:" + name))));
            }
        }
    }
}
