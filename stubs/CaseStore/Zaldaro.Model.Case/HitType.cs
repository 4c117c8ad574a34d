// Stand-in for Zaldaro.Model.Case.HitType, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public enum HitType
    {
        Parsed,
        Carved,
    }
}
