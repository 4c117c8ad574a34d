// Stand-in for DiscUtils.Utilities.DiscUtilsPathHelper, from an assembly that cannot be had here.
namespace DiscUtils.Utilities
{
    public static class DiscUtilsPathHelper
    {
        public const char DefaultPathSeparator = '\\';

        public const string UncPrefix = "\\\\";
    }
}
