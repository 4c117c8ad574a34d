// Stand-in for DiscUtils.DriveUtilities.IPhysicalDrive, from an assembly that cannot be had here.
namespace DiscUtils.DriveUtilities
{
    public interface IPhysicalDrive
    {
        int DeviceId { get; }

        string Name { get; }
    }
}
