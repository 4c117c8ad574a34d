// Stand-in for DiscUtils.ILogicalVolumeInfo, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface ILogicalVolumeInfo : IVolumeInfo
    {
        /// <summary>The drive letter it is mounted at on this machine, or empty.</summary>
        string DriveLetter { get; }
    }
}
