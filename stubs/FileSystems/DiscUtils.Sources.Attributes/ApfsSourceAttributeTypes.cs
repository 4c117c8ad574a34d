// Stand-in for DiscUtils.Sources.Attributes.ApfsSourceAttributeTypes, from an assembly that cannot be had here.
// The attribute types of APFS entries.
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils.Sources.Attributes
{
    public static class ApfsSourceAttributeTypes
    {
        public static readonly ISourceAttributeType DateAddedTimestamp = DiscUtilsSourceAttributeType.Create("ApfsDateAddedTimestamp");

        public static readonly ISourceAttributeType ExtendedAttribute = DiscUtilsSourceAttributeType.Create("ApfsExtendedAttribute", SourceAttributeCategories.ExtendedAttribute);
    }
}
