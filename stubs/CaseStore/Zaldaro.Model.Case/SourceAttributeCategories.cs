// Stand-in for Zaldaro.Model.Case.SourceAttributeCategories, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public enum SourceAttributeCategories
    {
        None,
        ExtendedAttribute,
        HiddenFromDisplay,
    }
}
