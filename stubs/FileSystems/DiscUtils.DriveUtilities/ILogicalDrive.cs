// Stand-in for DiscUtils.DriveUtilities.ILogicalDrive, from an assembly that cannot be had here.
namespace DiscUtils.DriveUtilities
{
    public interface ILogicalDrive
    {
        string DriveLetter { get; }

        string PrettyName { get; }

        long Size { get; }
    }
}
