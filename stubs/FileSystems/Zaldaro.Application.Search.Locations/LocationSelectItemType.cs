// Stand-in for Zaldaro.Application.Search.Locations.LocationSelectItemType, from an assembly that cannot be had here.
namespace Zaldaro.Application.Search.Locations
{
    public enum LocationSelectItemType
    {
        Drive,
        Directory,
        Folder,
        File,
        FileSystem,
        Image,
        ImageFile,
        MemoryImage,
        Partition,
        Physical,
        PhysicalDrive,
        EntropyOfPhysicalDrive,
        Unpartitioned,
        UnpartitionedFile,
        UnpartitionedSpace,
        VolumeShadowCopy,
    }
}
