using System;
using System.Linq;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Jobs;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Logging;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Engine.Common.Jobs
{
    /// <summary>
    /// Pre-processing job wrapper that converts memory image sources before a search.
    /// </summary>
    public sealed class Mem2JsonJobWrapper : IScanDefinitionPreProcessingJobWrapper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="temporaryFileDirectory"></param>
        public Mem2JsonJobWrapper(ILogger logger, Func<string> temporaryFileDirectory)
        {
            // The temporary directory delegate is not checked here, so a null one only fails
            // later, when parameters are built.
            Zaldaro.Contracts.Contract.RequireNotNull(logger, nameof(logger));

            Factory = new Mem2JsonJobFactory(logger);
            _logger = logger;
            _temporaryFileDirectory = temporaryFileDirectory;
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
            // One parameter set is built per search definition whose platform falls within
            // Mem2Json; if none match, the array is empty. The temporary directory delegate is
            // called once per definition, and null case info or location info gives a null path
            // rather than an exception.
            return new GenericJobParameters(scanDefinition.SearchDefinitions
                .Where(s => PlatformExtensions.PlatformIsWithin(Platform.Mem2Json, s.Platform))
                .Select(s => new Mem2JsonJobParameters
                {
                    OutputDirectory = scanDefinition.CaseInfo?.FullCasePath,
                    TemporaryFileDirectory = _temporaryFileDirectory(),
                    DumpFilePath = s.LocationInfo?.ImagePath,
                    ParentGuid = s.Guid,
                    Logger = _logger,
                    YaraRuleFiles = scanDefinition.YaraRuleFilePaths?.ToArray(),
                    Mft = IsMftEnabled(scanDefinition)
                })
                .Cast<object>()
                .ToArray());
        }

        /// <summary>
        /// <see cref="IScanDefinitionPreProcessingJobWrapper.CanRun"/>.
        /// </summary>
        /// <returns></returns>
        public bool CanRun(IScanDefinition scanDefinition)
        {
            // Unlike GetAdditionalArguments, this reads LocationInfo without a null check, so a
            // matching definition with null LocationInfo throws here. Only memory image locations
            // make the job runnable.
            return scanDefinition.SearchDefinitions.Any(s =>
                PlatformExtensions.PlatformIsWithin(Platform.Mem2Json, s.Platform) &&
                s.LocationInfo.Type == LocationSelectItemType.MemoryImage);
        }

        private bool IsMftEnabled(IScanDefinition scanDefinition)
        {
            // Mft is true only when the Mem2Json artifact selection holds the artifact with this
            // descriptor id; a missing selection entry means false.
            if (scanDefinition.ArtifactSelection.TryGetValue(Platform.Mem2Json, out var artifacts))
            {
                return artifacts.Any(art => art.Metadata.Descriptor.ArtifactDescriptorId.Id == MftArtifactDescripterId);
            }

            return false;
        }

        private static readonly Guid MftArtifactDescripterId = new Guid("56ce8021-3d20-4e87-9f06-1cc549f26b6f");
        private readonly ILogger _logger;
        private readonly Func<string> _temporaryFileDirectory;
    }
}
