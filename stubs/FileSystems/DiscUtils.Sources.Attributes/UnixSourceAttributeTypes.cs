// Stand-in for DiscUtils.Sources.Attributes.UnixSourceAttributeTypes, from an assembly that cannot be had here.
// The attribute types of Unix file systems' entries.
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils.Sources.Attributes
{
    public static class UnixSourceAttributeTypes
    {
        public static readonly ISourceAttributeType InodeId = DiscUtilsSourceAttributeType.Create("UnixInodeId");
    }
}
