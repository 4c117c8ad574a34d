// Stand-in for Zaldaro.Model.Case.FragmentPriority, from an assembly that cannot be had here.
// How prominently a fragment (column) of an artifact is shown: the artifact descriptor's priority number.
namespace Zaldaro.Model.Case
{
    public enum FragmentPriority
    {
        Highest = 0,
        High = 1,
        Normal = 2,
        Low = 3,
        Lowest = 4,
    }
}
