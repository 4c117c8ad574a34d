// Stand-in for Zaldaro.Model.Case.SearchingModeExtensions, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public static class SearchingModeExtensions
    {
        public static bool IncludesParsing(this SearchingMode mode)
        {
            return mode == SearchingMode.ParseAndCarve || mode == SearchingMode.ParseOnly || mode == SearchingMode.FileSystem;
        }

        public static bool IncludesCarving(this SearchingMode mode)
        {
            return mode == SearchingMode.ParseAndCarve || mode == SearchingMode.CarveOnly;
        }

        public static bool IsCarvingOnly(this SearchingMode mode)
        {
            return mode == SearchingMode.CarveOnly;
        }
    }
}
