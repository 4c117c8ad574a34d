// Stand-in for DiscUtils.Ufd.UfdType, from an assembly that cannot be had here.
namespace DiscUtils.Ufd
{
    public enum UfdType
    {
        /// <summary>The [Dumps] section names neither raw images nor a file dump.</summary>
        Unknown,

        /// <summary>The [Dumps] section names raw images (Image, Image01, ...).</summary>
        PhysicalDumpImage,

        /// <summary>The [Dumps] section names a zipped file dump (FileDump).</summary>
        ZippedLogicalImageContainer,
    }
}
