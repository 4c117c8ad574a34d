// Stand-in for Zaldaro.Data.DataStoreUsageHint, from an assembly that cannot be had here.
namespace Zaldaro.Data
{
    public enum DataStoreUsageHint
    {
        Search,
        Review,
    }
}
