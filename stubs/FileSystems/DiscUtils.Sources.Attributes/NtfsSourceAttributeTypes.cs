// Stand-in for DiscUtils.Sources.Attributes.NtfsSourceAttributeTypes, from an assembly that cannot be had here.
// The attribute types of NTFS entries.
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils.Sources.Attributes
{
    public static class NtfsSourceAttributeTypes
    {
        public static readonly ISourceAttributeType MftRecordNumber = DiscUtilsSourceAttributeType.Create("NtfsMftRecordNumber");

        public static readonly ISourceAttributeType MftParentRecordNumber = DiscUtilsSourceAttributeType.Create("NtfsMftParentRecordNumber");

        public static readonly ISourceAttributeType MftEntryModifiedTime = DiscUtilsSourceAttributeType.Create("NtfsMftEntryModifiedTime");

        public static readonly ISourceAttributeType SecurityId = DiscUtilsSourceAttributeType.Create("NtfsSecurityId");
    }
}
