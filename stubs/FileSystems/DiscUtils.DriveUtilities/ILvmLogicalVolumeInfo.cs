// Stand-in for DiscUtils.DriveUtilities.ILvmLogicalVolumeInfo, from an assembly that cannot be had here.
namespace DiscUtils.DriveUtilities
{
    public interface ILvmLogicalVolumeInfo : ILogicalVolumeInfo
    {
        string VolumeGroupName { get; }

        string LogicalVolumeName { get; }
    }
}
