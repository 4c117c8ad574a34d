// Stand-in for DiscUtils.Sources.UnixHelper, from an assembly that cannot be had here.
namespace DiscUtils.Sources
{
    public static class UnixHelper
    {
        public const char UnixPathSeparator = '/';
    }
}
