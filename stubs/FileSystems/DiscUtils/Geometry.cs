// Stand-in for DiscUtils.Geometry, from an assembly that cannot be had here.
namespace DiscUtils
{
    public sealed class Geometry
    {
        public Geometry(int bytesPerSector)
        {
            BytesPerSector = bytesPerSector;
        }

        public int BytesPerSector { get; }
    }
}
