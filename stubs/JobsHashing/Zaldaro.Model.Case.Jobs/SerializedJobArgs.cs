// Stand-in for Zaldaro.Model.Case.Jobs.SerializedJobArgs, from an assembly that cannot be had here.
// A job's stored arguments: the job version and the serialized parameters.
using Zaldaro.Jobs;

namespace Zaldaro.Model.Case.Jobs
{
    public class SerializedJobArgs : ISerializedJobArgs
    {
        public SerializedJobArgs(int jobVersion, string serializedArgs)
        {
            JobVersion = jobVersion;
            SerializedArgs = serializedArgs;
        }

        public int JobVersion { get; }

        public string SerializedArgs { get; }
    }
}
