// Stand-in for Zaldaro.Jobs.ISerializedJobArgs, from an assembly that cannot be had here.
namespace Zaldaro.Jobs
{
    public interface ISerializedJobArgs
    {
        int JobVersion { get; }

        string SerializedArgs { get; }
    }
}
