// Stand-in for Zaldaro.Jobs.IJobStatusReport, from an assembly that cannot be had here.
namespace Zaldaro.Jobs
{
    public interface IJobStatusReport
    {
        string Message { get; }
    }
}
