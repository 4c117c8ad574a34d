// Stand-in for DiscUtils.DriveUtilities.PhysicalDrive, from an assembly that cannot be had here.
namespace DiscUtils.DriveUtilities
{
    public sealed class PhysicalDrive : IPhysicalDrive
    {
        public PhysicalDrive(int deviceId, string name)
        {
            DeviceId = deviceId;
            Name = name;
        }

        public int DeviceId { get; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
