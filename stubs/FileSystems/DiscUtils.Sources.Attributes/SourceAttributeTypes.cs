// Stand-in for DiscUtils.Sources.Attributes.SourceAttributeTypes, from an assembly that cannot be had here.
// The attribute types every file system gives.
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils.Sources.Attributes
{
    public static class SourceAttributeTypes
    {
        public static readonly ISourceAttributeType Unknown = DiscUtilsSourceAttributeType.Create("Unknown");

        public static readonly ISourceAttributeType None = DiscUtilsSourceAttributeType.Create("None");

        public static readonly ISourceAttributeType LogicalFileSize = DiscUtilsSourceAttributeType.Create("LogicalFileSize");

        public static readonly ISourceAttributeType PhysicalFileSize = DiscUtilsSourceAttributeType.Create("PhysicalFileSize");

        public static readonly ISourceAttributeType FileAttribute = DiscUtilsSourceAttributeType.Create("FileAttribute");

        public static readonly ISourceAttributeType CreationTimestamp = DiscUtilsSourceAttributeType.Create("CreationTimestamp");

        public static readonly ISourceAttributeType LastAccessTimestamp = DiscUtilsSourceAttributeType.Create("LastAccessTimestamp");

        public static readonly ISourceAttributeType LastModifiedTimestamp = DiscUtilsSourceAttributeType.Create("LastModifiedTimestamp");

        public static readonly ISourceAttributeType ChangedTimestamp = DiscUtilsSourceAttributeType.Create("ChangedTimestamp");

        public static readonly ISourceAttributeType DeletedTimestamp = DiscUtilsSourceAttributeType.Create("DeletedTimestamp");

        public static readonly ISourceAttributeType OriginalLocation = DiscUtilsSourceAttributeType.Create("OriginalLocation");

        public static readonly ISourceAttributeType FileSystem = DiscUtilsSourceAttributeType.Create("FileSystem");

        public static readonly ISourceAttributeType ChildCount = DiscUtilsSourceAttributeType.Create("ChildCount");

        public static readonly ISourceAttributeType ClusterOffset = DiscUtilsSourceAttributeType.Create("ClusterOffset");

        public static readonly ISourceAttributeType ClusterCount = DiscUtilsSourceAttributeType.Create("ClusterCount");

        public static readonly ISourceAttributeType PhysicalLocation = DiscUtilsSourceAttributeType.Create("PhysicalLocation");

        public static readonly ISourceAttributeType PhysicalSector = DiscUtilsSourceAttributeType.Create("PhysicalSector");

        public static readonly ISourceAttributeType Deleted = DiscUtilsSourceAttributeType.Create("Deleted");

        public static readonly ISourceAttributeType Unallocated = DiscUtilsSourceAttributeType.Create("Unallocated");

        public static readonly ISourceAttributeType DriveLetter = DiscUtilsSourceAttributeType.Create("DriveLetter");

        public static readonly ISourceAttributeType IsUserAccessible = DiscUtilsSourceAttributeType.Create("IsUserAccessible");

        public static readonly ISourceAttributeType EvidenceDescription = DiscUtilsSourceAttributeType.Create("EvidenceDescription");

        public static readonly ISourceAttributeType UniqueDeletedFileId = DiscUtilsSourceAttributeType.Create("UniqueDeletedFileId", SourceAttributeCategories.HiddenFromDisplay);
    }
}
