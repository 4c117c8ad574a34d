// Stand-in for DiscUtils.IosBackup.NestedContainerDetectionType, from an assembly that cannot be had here.
namespace DiscUtils.IosBackup
{
    public enum NestedContainerDetectionType
    {
        None,
        IosBackup,
        AndroidBackup,
        LogicalImage,
    }
}
