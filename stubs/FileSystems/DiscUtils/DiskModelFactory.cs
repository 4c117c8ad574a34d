// Stand-in for DiscUtils.DiskModelFactory, from an assembly that cannot be had here.
namespace DiscUtils
{
    public class DiskModelFactory : IDiskModelFactory
    {
        public IDiskModel Create(string imagePath) => DiskModel.FromImage(imagePath);

        public IDiskModel GetRunningSystem() => DiskModel.RunningSystem;
    }
}
