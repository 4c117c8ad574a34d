/*
 * Records problems from a search against the case. Each overload narrows its input down to single
 * artifacts through the registrar: a hunter collection becomes hunters, and a hunter or hunter
 * type becomes its artifacts. The artifact overload then resolves the searchable source to a case
 * source, records a source exception for the scan, and tags that source. The error tag and product
 * config are made once in the constructor and shared by every later call. Null inputs or missing
 * collaborators are logged as warnings and the call returns without throwing. The evidence-number
 * overload throws NotSupportedException.
 */
namespace Zaldaro.Engine.Common.Search.ProblemPublisher
{
    using ZaldaroContracts = Zaldaro.Contracts.Contract;
    using System;
    using System.Collections.Generic;
    using Zaldaro.Application.Ief.Api.Search;
    using Zaldaro.Artifacts.Api;
    using Zaldaro.Artifacts.Api.Engine;
    using Zaldaro.Artifacts.Api.Hunters;
    using Zaldaro.Artifacts.Api.Metadata.Ids;
    using Zaldaro.Axiom.Model.Case.Api.Ids;
    using Zaldaro.Axiom.Model.Case.Api.Scan;
    using Zaldaro.Axiom.Model.Case.Api.Tags;
    using Zaldaro.Axiom.Model.Case.Api.Sources;
    using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
    using Zaldaro.Engine.ArtifactRegistration;
    using Zaldaro.Model.Case;
    using Zaldaro.Model.Case.Errors;
    using Zaldaro.Manager;
    using Zaldaro.Logging;




    public sealed class DatabaseProblemPublisher : IProblemPublisher
    {
        private readonly IScan _scan;
        private readonly ISearchInformation _searchInformation;
        private readonly ISourceExceptionManager _sourceExceptionManager;
        private readonly IFragmentSourceHelper _fragmentSourceHelper;
        /// <summary>
        /// Not checked by the constructor, so it may be null; each hunter-based overload checks it
        /// and returns with a warning when it is missing.
        /// </summary>
        private readonly IEngineRegistrar _registrar;
        private readonly ICaseInfo _caseInfo;
        private readonly IManagerProvider _managerProvider;
        private readonly ITag _tag;
        /// <summary>
        /// Not checked by the constructor either; the artifact overload checks it before doing any
        /// work.
        /// </summary>
        private readonly IArtifactVersionCache _artifactVersionCache;
        private readonly IProductConfig _productConfig;
        private readonly ILogger _logger;

        /// <summary>
        /// Always true for this publisher; nothing assigns it after construction.
        /// </summary>
        public bool UserFacing { get; } = true;

        /// <param name="scan">The scan being performed</param>
        /// <param name="searchInformation">ISearchInformation interface for the search</param>
        /// <param name="sourceExceptionManager">Source Exception Manager for item that cause exceptions database insertion</param>
        /// <param name="fragmentSourceHelper">FragmentSource database insertion helper</param>
        /// <param name="logger">log</param>
        public DatabaseProblemPublisher(
            IScan scan,
            ISearchInformation searchInformation,
            ISourceExceptionManager sourceExceptionManager,
            IFragmentSourceHelper fragmentSourceHelper,
            IEngineRegistrar      registrar,
            ICaseInfo caseInfo,
            IManagerProvider managerProvider,
            IArtifactVersionCache artifactVersionCache,
            ILogger logger)
        {
            // Only these seven arguments are required; registrar and artifactVersionCache may be
            // null and are checked when a problem is published.
            ZaldaroContracts.RequireNotNull(scan, nameof(scan));
            ZaldaroContracts.RequireNotNull(searchInformation, nameof(searchInformation));
            ZaldaroContracts.RequireNotNull(sourceExceptionManager, nameof(sourceExceptionManager));
            ZaldaroContracts.RequireNotNull(fragmentSourceHelper, nameof(fragmentSourceHelper));
            ZaldaroContracts.RequireNotNull(caseInfo, "caseInfo");
            ZaldaroContracts.RequireNotNull(managerProvider, "managerProvider");
            ZaldaroContracts.RequireNotNull(logger, nameof(logger));

            _scan                 = scan;
            _searchInformation    = searchInformation;
            _sourceExceptionManager = sourceExceptionManager;
            _fragmentSourceHelper = fragmentSourceHelper;
            _registrar            = registrar;
            _caseInfo             = caseInfo;
            _managerProvider      = managerProvider;
            _artifactVersionCache = artifactVersionCache;
            _logger               = logger;
            // Looked up once for this scan and then reused for every artifact version lookup made
            // by this instance.
            _productConfig        = _managerProvider.Product.GetByScan(_scan);

            // One tag of type ErrorPresent is created per publisher, in the exception manager's
            // tag color and with an empty description. Every source that gets a problem receives
            // this same tag object.
            _tag = _managerProvider.Tag.CreateTagForCase(
                                            _caseInfo, 
                                            "Exception_Tag_Name", 
                                            string.Empty, //Tag Description
                                            _sourceExceptionManager.ExceptionTagColor, 
                                            TagType.ErrorPresent);
        }

        /// <summary>
        /// Publishes a problem to the database.
        /// Records a source exception for the artifact and tags the source with the exception tag.
        /// </summary>
        /// <param name="artifact">Artifact being parsed while the problem occurred</param>
        /// <param name="source">Source being parsed while the problem occurred</param>
        /// <param name="reason">Reason of the problem</param>
        public void PublishProblem(
                                IArtifact artifact,
                                ISearchableSource source,
                                ErrorGroup errorGroup,
                                ErrorReason reason,
                                Exception e,
                                string details)
        {
            // The checks run in order: artifact, then source, then version cache. The first
            // failure logs a warning and returns, so nothing is written and no exception reaches
            // the caller.
            if (artifact == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the 'artifact' object being null. " +
                             $"Source: '{source?.Value ?? "null"}'");
                return;
            }

            if (source == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the 'source' object being null. " +
                             $"Artifact: '{artifact.Descriptor?.Name?.FriendlyValue ?? "null"}'");
                return;
            }

            if (_artifactVersionCache == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the artifact version cache being null.");
                return;
            }

            // The returned version is not used; the exception recorded below is keyed on
            // artifact.VersionId.
            _artifactVersionCache.GetCaseArtifactVersion(artifact, _productConfig);

            // Maps the search-time source to the case source whose SourceId is used for the
            // exception row and whose entry is tagged.
            var validSource = _fragmentSourceHelper.GetSourceForSearchableSource(source, _searchInformation);

            // When no case source is found, neither the exception nor the tag is written.
            if (validSource == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the artifact version cache being null.");
                return;
            }

            // Only the scan id, source id, artifact version id and reason are stored. The
            // errorGroup, exception and details arguments are not passed on by this method.
            _sourceExceptionManager.AddException(_scan.ScanId, validSource.SourceId, artifact.VersionId, reason);

            // Tagging follows the exception insert, so a source carries the tag only once its
            // exception has been added.
            _managerProvider.Tag.AddSourceTag(_caseInfo, validSource, _tag);
        }

        /// <summary>
        /// Publishes a problem to the database for every artifact of the hunter.
        /// </summary>
        /// <param name="hunter">Hunter that caused the problem</param>
        /// <param name="source">Source being parsed while the problem occurred</param>
        /// <param name="reason">Reason of the problem</param>
        public void PublishProblem(
                                IHunter hunter,
                                ISearchableSource source,
                                ErrorGroup errorGroup,
                                ErrorReason reason,
                                Exception e,
                                string details)
        {
            // The registrar is checked before the hunter, and both failures only log and return.
            if (_registrar == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the registrar being null.");
                return;
            }

            if (hunter == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the 'hunter' object being null. " +
                             $"Source: '{source?.Value ?? "null"}'");
                return;
            }

            // Each artifact is sent through the artifact overload with the same source. For
            // example, a hunter with three artifacts yields three exception inserts and three tag
            // calls on the same source; a hunter with no artifacts publishes nothing.
            var artifacts = _registrar.GetArtifactsByHunter(hunter);

            foreach (var artifact in artifacts)
            {
                PublishProblem(artifact, source, errorGroup, reason, e, details);
            }
        }

        /// <summary>
        /// Publishes a problem to the database for every artifact of the hunter type.
        /// </summary>
        /// <param name="hunterType">Type of the hunter that caused the problem</param>
        /// <param name="source">Source being parsed while the problem occurred</param>
        /// <param name="reason">Reason of the problem</param>
        public void PublishProblem(
                                Type hunterType,
                                ISearchableSource source,
                                ErrorGroup errorGroup,
                                ErrorReason reason,
                                Exception e,
                                string details)
        {
            if (_registrar == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the registrar being null.");
                return;
            }

            if (hunterType == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the 'hunter' object being null. " +
                             $"Source: '{source?.Value ?? "null"}'");
                return;
            }

            // Works like the hunter overload, but the artifacts are looked up by the hunter's type
            // rather than by an instance.
            var artifacts = _registrar.GetArtifactsByHunterType(hunterType);

            foreach (var artifact in artifacts)
            {
                PublishProblem(artifact, source, errorGroup, reason, e, details);
            }
        }

        /// <summary>
        /// This evidence-number and source-string variant is not supported by the database
        /// publisher.
        /// </summary>
        public void PublishProblem(
            IHunter hunter,
            string evidenceNumber,
            string sourceString,
            ErrorGroup group,
            ErrorReason reason,
            Exception e,
            string details)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Publishes a problem to the database for every hunter in the collection.
        /// </summary>
        /// <param name="hunters">Hunters that caused the problem</param>
        /// <param name="source">Source being parsed while the problem occurred</param>
        /// <param name="reason">Reason of the problem</param>
        public void PublishProblem(
                                IReadOnlyCollection<IHunter> hunters,
                                ISearchableSource source,
                                ErrorGroup errorGroup,
                                ErrorReason reason,
                                Exception e,
                                string details)
        {
            // The registrar is also checked here, so a missing registrar logs one warning instead
            // of one warning per hunter.
            if (_registrar == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the registrar being null.");
                return;
            }

            if (hunters == null)
            {
                _logger.Warn("Problem Publisher: Attempted to publish a problem but was unable to due to the 'hunters' collection being null. " +
                             $"Source: '{source?.Value ?? "null"}'");
                return;
            }

            // Each hunter goes through the single-hunter overload. A null element is logged there
            // and skipped, and the loop goes on to the next hunter.
            foreach (var hunter in hunters)
            {
                PublishProblem(hunter, source, errorGroup, reason, e, details);
            }
        }
    }
}
