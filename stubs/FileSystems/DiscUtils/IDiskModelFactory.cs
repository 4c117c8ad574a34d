// Stand-in for DiscUtils.IDiskModelFactory, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IDiskModelFactory
    {
        /// <summary>The disk model of a raw disk image; a model whose IsValid is false when it cannot be read.</summary>
        IDiskModel Create(string imagePath);

        /// <summary>The disk model of this machine.</summary>
        IDiskModel GetRunningSystem();
    }
}
