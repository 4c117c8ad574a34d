// Stand-in for Zaldaro.Model.Case.PrivilegedContentMode, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public enum PrivilegedContentMode
    {
        Tag,
        Exclude,
    }
}
