// Stand-in for DiscUtils.Zip.CarverMimeTypes, from an assembly that cannot be had here.
namespace DiscUtils.Zip
{
    public static class CarverMimeTypes
    {
        public const string ZipMime = "application/zip";
    }
}
