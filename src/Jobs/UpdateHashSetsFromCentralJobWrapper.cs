using System.Linq;
using Zaldaro.Contracts;
using Zaldaro.Jobs;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Hashing;
using Zaldaro.ApplicationSettings;

namespace Zaldaro.Engine.Common.Jobs
{
    /// <summary>
    /// Pre-processing job wrapper that updates the enabled hash sets from the central store before a search.
    /// </summary>
    public sealed class UpdateHashSetsFromCentralJobWrapper : IScanDefinitionPreProcessingJobWrapper
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jobFactory"></param>
        /// <param name="runningCli"></param>
        /// <param name="cliOptionsProvided"></param>
        public UpdateHashSetsFromCentralJobWrapper(
            IJobFactory jobFactory,
            bool runningCli,
            bool cliOptionsProvided)
            : this(jobFactory, null, runningCli, cliOptionsProvided) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jobFactory"></param>
        /// <param name="applicationSettings"></param>
        public UpdateHashSetsFromCentralJobWrapper(
            IJobFactory jobFactory,
            IApplicationSettings applicationSettings)
            : this(jobFactory, applicationSettings, false, false) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jobFactory"></param>
        /// <param name="applicationSettings"></param>
        /// <param name="runningCli"></param>
        /// <param name="cliOptionsProvided"></param>
        public UpdateHashSetsFromCentralJobWrapper(
            IJobFactory jobFactory,
            IApplicationSettings applicationSettings,
            bool runningCli,
            bool cliOptionsProvided)
        {
            Contract.RequireNotNull(jobFactory, nameof(jobFactory));
            // The condition parses as runningCli XOR (settings != null), so exactly one must hold:
            // CLI mode with no settings, or settings outside CLI mode. For example, (true,
            // settings) is rejected, and so is (false, null).
            Contract.Require(runningCli ^ applicationSettings != null, "Need either application settings or whether cli options were provided, but not both");

            Factory = jobFactory;
            _applicationSettings = applicationSettings;
            _cliOptionsProvided = cliOptionsProvided;
        }

        /// <summary>
        /// <see cref="IScanDefinitionPreProcessingJobWrapper.Factory"/>
        /// </summary>
        public IJobFactory Factory { get; }

        /// <summary>
        /// <see cref="IScanDefinitionPreProcessingJobWrapper.GetAdditionalArguments"/>.
        /// </summary>
        public IJobParameters GetAdditionalArguments(IScanDefinition scanDefinition)
        {
            return new GenericJobParameters(scanDefinition.EnabledHashSets);
        }

        /// <summary>
        /// <see cref="IScanDefinitionPreProcessingJobWrapper.CanRun"/>.
        /// </summary>
        /// <returns></returns>
        public bool CanRun(IScanDefinition scanDefinition)
        {
            // Without settings the auto-update flag counts as false, so in CLI mode only the
            // provided-options flag enables the job. In both cases there must be at least one
            // enabled hash set.
            return ((_applicationSettings?.Get(GeneralSettingService.AutoUpdateCentralHashsetsKey) ?? false) || _cliOptionsProvided)
                && scanDefinition.EnabledHashSets.Any();
        }

        private readonly IApplicationSettings _applicationSettings;
        private readonly bool _cliOptionsProvided;
    }
}
