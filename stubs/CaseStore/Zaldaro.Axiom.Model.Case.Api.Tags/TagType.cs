// Stand-in for Zaldaro.Axiom.Model.Case.Api.Tags.TagType, from an assembly that cannot be had here.
namespace Zaldaro.Axiom.Model.Case.Api.Tags
{
    public enum TagType
    {
        Custom,
        CustomMulti,
        ErrorPresent,
    }
}
