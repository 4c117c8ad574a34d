// Stand-in for DiscUtils.Sources.Attributes.SourceAttributeCategories, from an assembly that cannot be had here.
namespace DiscUtils.Sources.Attributes
{
    public enum SourceAttributeCategories
    {
        None,
        HiddenFromDisplay,
        ExtendedAttribute,
    }
}
