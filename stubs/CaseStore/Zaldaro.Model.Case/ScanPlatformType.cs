// Stand-in for Zaldaro.Model.Case.ScanPlatformType, from an assembly that cannot be had here.
// The platform recorded for a root source (stored as its number).
namespace Zaldaro.Model.Case
{
    public enum ScanPlatformType
    {
        Unknown = 0,
        Computer = 1,
        Windows = 2,
        MacOS = 3,
        Linux = 4,
        IOS = 5,
        Android = 6,
        Cloud = 7,
        Vehicle = 8,
    }
}
