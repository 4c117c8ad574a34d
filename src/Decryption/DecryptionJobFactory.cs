using Zaldaro.Engine.Common;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Jobs;
using Zaldaro.Jobs.Decryption;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Engine.Common.Decryption
{
    /// <summary>
    /// <see cref="IJobFactory"/> for decryption jobs.
    /// </summary>
    public class DecryptionJobFactory : IJobFactory
    {
        private readonly ISearchDefinitionStatusUpdater _updater;

        /// <summary>
        /// Constructor
        /// </summary>
        public DecryptionJobFactory(ISearchDefinitionStatusUpdater updater)
        {
            _updater = updater;
        }

        /// <summary>
        /// <see cref="IJobFactory.JobTypeKey"/>
        /// </summary>
        public IJobTypeKey JobTypeKey { get; } = new DecryptionJobKey();

        /// <summary>
        /// <see cref="IJobFactory.TryCreate"/>
        /// </summary>
        /// <returns></returns>
        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            // The arguments are ignored; creation always succeeds.
            job = new DecryptionJob(jobId, user, new UpdaterWrapper(RaiseStatusUpdate));
            return true;
        }

        private void RaiseStatusUpdate(object searchDefinitionObj, string status)
        {
            // A non-search-definition object becomes null and is still passed to the updater.
            var searchDefinition = searchDefinitionObj as ISearchDefinition;
            _updater.RaiseUpdate(searchDefinition, status);
        }
    }
}
