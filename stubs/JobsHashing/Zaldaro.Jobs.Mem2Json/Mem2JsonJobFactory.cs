// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonJobFactory, from an assembly that cannot be had here.
// Makes the memory-to-JSON job from one Mem2JsonJobParameters per dump.
using System.Linq;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonJobFactory : IJobFactory
    {
        private readonly ILogger _logger;

        public Mem2JsonJobFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IJobTypeKey JobTypeKey { get; } = new Mem2JsonJobKey();

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            var dumps = args?.Values.OfType<Mem2JsonJobParameters>().ToList();
            if (dumps == null || dumps.Count == 0)
            {
                job = null;
                return false;
            }

            job = new Mem2JsonJob(jobId, dumps, _logger);
            return true;
        }
    }
}
