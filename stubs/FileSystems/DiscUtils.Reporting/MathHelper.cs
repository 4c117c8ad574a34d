// Stand-in for DiscUtils.Reporting.MathHelper, from an assembly that cannot be had here.
namespace DiscUtils.Reporting
{
    public static class MathHelper
    {
        public static bool IsPowerOfTwo(uint value)
        {
            return value != 0 && (value & (value - 1)) == 0;
        }
    }
}
