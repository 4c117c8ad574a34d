// Stand-in for Zaldaro.Model.Case.SearchingMode, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public enum SearchingMode
    {
        ParseAndCarve,
        ParseOnly,
        CarveOnly,
        FileSystem,
    }
}
