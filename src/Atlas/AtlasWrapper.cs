/*
 * Wraps an Atlas integration client so that processing can create or update an Atlas case,
 * register each evidence source as an Atlas item, attach one exam per source, and send events. The
 * client is rebuilt from application settings and is null when the integration is off or not
 * configured. In that state every write returns success without doing anything, and most reads
 * return empty results. Item and exam writes share a cache keyed by source evidence id, so several
 * searches over the same source reuse one Atlas item and one exam. The selected user, when set, is
 * stamped as creator on new cases, items and exams.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.AtlasIntegration;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Atlas
{
    using Case = Zaldaro.AtlasIntegration.Api.Case;

    public class AtlasWrapper : IAtlasWrapper
    {
        /// <summary>
        /// Public name strings exposed for use elsewhere; nothing in this class reads them.
        /// </summary>
        public static readonly string AtlasCaseId = "AtlasCaseId";
        public static readonly string AtlasCaseTitle = "AtlasCaseTitle";
        public static readonly string AtlasUserId = "AtlasUserId";

        private const string AxiomProcess = "Axiom Process";
        private const string ZaldaroForensics = "Zaldaro Forensics";
        private const string UniqueIdentifierType = "UDID";
        /// <summary>
        /// 1024^3 = 1073741824 still fits in an int, so the constant expression does not overflow
        /// before it is stored as a double; dividing by it gives fractional gigabytes.
        /// </summary>
        private const double OneGB = 1024 * 1024 * 1024;
        private static readonly Guid FEATURE_ATLASINTEGRATION = new Guid("{35254E57-A71B-45A7-8412-2B6E454B5821}");

        private readonly ILogger _logger;
        private readonly IAtlasIntegrationBuilder _builder;
        /// <summary>
        /// Maps a source evidence id to its Atlas item and exam. A null exam means the item is
        /// known but no exam has been created for that source yet.
        /// </summary>
        private readonly Dictionary<Guid, (Item, Exam)> _sourceEvidenceItemCache;
        private readonly IFeatureManager _featureManager;
        private readonly IApplicationSettings _applicationSettings;
        private readonly IEngineTelemetryManager _telemetryManager;
        /// <summary>
        /// Creates the renderer for the exam note text from the case summary, search and Atlas
        /// case.
        /// </summary>
        private readonly Func<ILogger, ICaseSummary, ISearchDefinition, Case, IAtlasExamBuilder> _examBuilderFactory;
        private readonly IMachineInfo _machineInfo;
        private readonly IVersionHelper _versionHelper;

        /// <summary>
        /// Null whenever the integration is disabled or the server URL or API key is missing; each
        /// public method checks it first.
        /// </summary>
        private IAtlasIntegration _atlasIntegration;
        /// <summary>
        /// Nullable struct; when null, new records are sent with no creator id.
        /// </summary>
        private User? _selectedUser;

        public AtlasWrapper(
            ILogger logger,
            IFeatureManager featureManager,
            IAtlasIntegrationBuilder builder,
            IApplicationSettings applicationSettings,
            IEngineTelemetryManager telemetryManager,
            Func<ILogger, ICaseSummary, ISearchDefinition, Case, IAtlasExamBuilder> examBuilderFactory, 
            IMachineInfo machineInfo, 
            IVersionHelper versionHelper)
        {
            _logger = logger;
            _sourceEvidenceItemCache = new Dictionary<Guid, (Item, Exam)>();
            _builder = builder;
            _featureManager = featureManager;
            _applicationSettings = applicationSettings;
            _telemetryManager = telemetryManager;
            _examBuilderFactory = examBuilderFactory;
            _machineInfo = machineInfo;
            _versionHelper = versionHelper;
            // Must run after every field above is assigned, because it reads the feature manager,
            // settings, machine info and builder.
            UpdateConnectionFromSettings();
        }

        /// <summary>
        /// Both the feature flag and the user setting must be on; either one alone leaves the
        /// integration off.
        /// </summary>
        public bool Enabled => _featureManager[FEATURE_ATLASINTEGRATION].Enabled && _applicationSettings.Get<bool>(Zaldaro.ApplicationSettings.SettingsKey.ATLAS_ENABLED);

        public async Task<Result<bool, AtlasError>> TryWriteCaseDetails(AtlasIntegrationCaseMode caseMode, ICaseType caseType, string description, IScanDefinition scanDefinition)
        {
            // A case is created only in Create mode; other modes and a missing client count as
            // success with nothing written.
            if (_atlasIntegration == null || caseMode != AtlasIntegrationCaseMode.Create)
            {
                return Result.Ok(true);
            }

            // An unset case type sends a null type rather than a friendly name.
            var newAtlasCase = new Case
            {
                UpdatedMetadata = new CaseMetadata
                {
                    Type = caseType.IsSet() ? caseType.FriendlyName : null,
                    Description = description
                },
                CreatedById = _selectedUser != null ? _selectedUser.Value.Id : (int?)null
            };
            var createResult = await _atlasIntegration.CreateCase(newAtlasCase).ConfigureAwait(false);

            // A null created case is treated as failure, and the client's error text is reported
            // to telemetry and the log.
            if (createResult.Created == null)
            {
                _telemetryManager.NotifyAtlasError(nameof(TryWriteCaseDetails), createResult.Error);
                var errMsg = $"Failed to create Atlas case: {createResult.Error}";
                _logger.Error(errMsg);
                return new AtlasError(errMsg);
            }

            // Update the case number and the AtlasCase Info
            scanDefinition.CaseDetails.AtlasCase = createResult.Created;
            // The new Atlas case title replaces the local case number, so the two stay in step.
            scanDefinition.CaseInfo.CaseNumber = createResult.Created.Title;

            return Result.Ok(true);
        }

        public async Task<Result<AtlasError>> TryUpdateCase(Case atlasCase, IScanDefinition scanDefinition)
        {
            if (_atlasIntegration == null)
            {
                return Result.Ok();
            }

            var caseType = scanDefinition.CaseDetails.CaseType;
            // The case is updated only when Atlas has no type yet and a local type is set; an
            // existing Atlas type is never overwritten.
            if (string.IsNullOrEmpty(atlasCase.Metadata.Type) && caseType.IsSet())
            {
                atlasCase.UpdatedMetadata = new CaseMetadata
                {
                    Type = caseType.FriendlyName
                };
                var updateResult =
                    await _atlasIntegration.UpdateCase(atlasCase).ConfigureAwait(false);
                if (updateResult.Updated == null)
                {
                    var errMsg = $"Failed to update Atlas case: {updateResult.Error}";
                    _logger.Error(errMsg);
                    _telemetryManager.NotifyAtlasError(nameof(TryUpdateCase), updateResult.Error);
                    return Result.Error(new AtlasError(errMsg));
                }

                // The server's returned copy replaces the local case, so the scan definition
                // stores the updated version.
                atlasCase = updateResult.Updated;
            }

            scanDefinition.CaseDetails.AtlasCase = atlasCase;
            return Result.Ok();
        }

        public async Task<Result<bool, AtlasError>> TryWriteItemDetails(ISearchDefinition searchDefinition, Case atlasCase)
        {
            // A missing case also counts as success, so item writing is skipped rather than
            // failing.
            if (_atlasIntegration == null || atlasCase == null)
            {
                return true;
            }

            // Check for existing Atlas item object from a source item
            if (HasExistingAtlasItem(searchDefinition))
            {
                // The item is reused for this source, its parent, or a cached source. The update
                // result is not checked, and the method reports success.
                await _atlasIntegration.UpdateItem(searchDefinition.AtlasItem).ConfigureAwait(false);
                return true;
            }

            // Size is bytes divided by OneGB in invariant culture, so 1610612736 bytes becomes
            // "1.5" on any locale. The identifying number fields are sent empty.
            var newAtlasItem = new Item(atlasCase.Id)
            {
                UpdatedMetadata = new ItemMetadata
                {
                    IdentifiyingNumber = string.Empty,
                    IdentifiyingNumberType = string.Empty,
                    Size = (searchDefinition.LocationInfo.Size / OneGB).ToString(CultureInfo.InvariantCulture),
                    DeviceType = new[] { searchDefinition.Platform.ToString() }
                },
                CreatedById = _selectedUser != null ? _selectedUser.Value.Id : (int?)null
            };
            
            var createResult = await _atlasIntegration.CreateItem(newAtlasItem).ConfigureAwait(false);

            if (createResult.Created == null)
            {
                _telemetryManager.NotifyAtlasError(nameof(TryWriteItemDetails), createResult.Error);
                return new AtlasError(createResult.Error);
            }

            // HasExistingAtlasItem returned false, so this source id is not in the cache yet and
            // Add cannot hit a duplicate key. The exam slot stays null until an exam is written.
            _sourceEvidenceItemCache.Add(searchDefinition.SourceEvidenceId, (createResult.Created, null));
            searchDefinition.AtlasItem = createResult.Created;

            return true;
        }

        public async Task<Result<bool, AtlasError>> TryWriteExamDetails(ICaseSummary caseSummary, ISearchDefinition searchDefinition, Case atlasCase, Item atlasItem)
        {
            if (_atlasIntegration == null || atlasCase == null || atlasItem == null)
            {
                return Result.Ok(true);
            }

            // An exam already cached for this source means another search made it, so a second
            // exam is not created.
            if (_sourceEvidenceItemCache.TryGetValue(searchDefinition.SourceEvidenceId, out var atlasValues) && atlasValues.Item2 != null)
            {
                return Result.Ok(true);
            }

            var newExam = new Exam(atlasCase.Id, atlasItem.Id)
            {
                CreatedById = _selectedUser != null ? _selectedUser.Value.Id : (int?)null
            };

            // Axiom Version
            newExam.Tags.Add("AX-" + _versionHelper.GetPrintableCurrentVersion());

            // The rendered note combines the search, case and item, stamped with the case
            // summary's end time.
            var examBuilder = _examBuilderFactory(_logger, caseSummary, searchDefinition, atlasCase);
            newExam.NewNotes.Add(new ExamNote
            {
                Action = "AXIOM Summary",
                Result = examBuilder.RenderExam(atlasItem, caseSummary.EndTime),
                User = _selectedUser?.DisplayName
            });

            var createResult = await _atlasIntegration.CreateExam(newExam).ConfigureAwait(false);

            if (createResult.Created == null)
            {
                _telemetryManager.NotifyAtlasError(nameof(TryWriteExamDetails), createResult.Error);
                return new AtlasError(createResult.Error);
            }

            // Add throws on an existing key, so the item-only entry is removed first. The pair is
            // then stored with the new exam, which makes later calls for this source skip exam
            // creation.
            _sourceEvidenceItemCache.Remove(searchDefinition.SourceEvidenceId);
            _sourceEvidenceItemCache.Add(searchDefinition.SourceEvidenceId, (atlasItem, createResult.Created));

            return Result.Ok(true);
        }

        public async Task<Result<bool, AtlasError>> TrySendNotification(string title, string description, bool isError, Case atlasCase, Item atlasItem)
        {
            if (_atlasIntegration == null)
            {
                return Result.Ok(true);
            }

            var createResult = await _atlasIntegration.SendEvent(isError ? EventType.ErrorEvent : EventType.ProcessingEvent, title, description, atlasCase, atlasItem)
                .ConfigureAwait(false);

            // Only the exact string "200" counts as success; any other returned text is treated as
            // the error message.
            if (createResult == "200")
            {
                return Result.Ok(true);
            }

            _telemetryManager.NotifyAtlasError(nameof(TrySendNotification), createResult);
            return new AtlasError(createResult);
        }

        public async Task<Result<IEnumerable<Case>, AtlasError>> GetCasesSummaries()
        {
            if (_atlasIntegration == null)
            {
                // Like most reads here, a missing client yields an empty success rather than an
                // error.
                return Result.Ok(Enumerable.Empty<Case>());
            }

            var (cases, error) = await _atlasIntegration.GetCases().ConfigureAwait(false);
            if (string.IsNullOrEmpty(error))
            {
                return Result.Ok(cases);
            }

            _telemetryManager.NotifyAtlasError(nameof(GetCasesSummaries), error);
            return new AtlasError(error);
        }

        public async Task<Result<Case, AtlasError>> GetCase(Case atlasCaseSummary)
        {
            if (_atlasIntegration == null)
            {
                // Unlike the list reads, fetching one case with no client is an error, because
                // there is no empty case to return.
                return AtlasError.IntegrationDisabled;
            }

            // The case is looked up by the URL carried on the summary, not by its id.
            var (atlasCase, error) = await _atlasIntegration.GetCase(atlasCaseSummary.Url).ConfigureAwait(false);
            if (string.IsNullOrEmpty(error))
            {
                return atlasCase;
            }

            _telemetryManager.NotifyAtlasError(nameof(GetCase), error);
            return new AtlasError(error);
        }

        public async Task<Result<IEnumerable<ICaseType>, AtlasError>> GetCaseTypes()
        {
            if (_atlasIntegration == null)
            {
                return Result.Ok(Enumerable.Empty<ICaseType>());
            }

            var typeResult = await _atlasIntegration.GetCaseTypes().ConfigureAwait(false);
            if (!typeResult.IsOk)
            {
                var errMsg = $"Failed to fetch case types: {typeResult.Err}";
                _logger.Error(errMsg);
                return new AtlasError(errMsg);
            }

            // The list always starts with an unset entry, so callers can offer "no type" ahead of
            // the server's types.
            var caseTypeList = new List<ICaseType>
            {
                new UnsetCaseType()
            };

            if (!caseTypeList.Any())
            {
                _logger.Warn("Empty case type list");
                return caseTypeList;
            }

            // Server types are numbered in order from 18, so the first gets 18 and the second 19.
            // The counter is local, so numbering restarts on each call.
            var id = 18;
            caseTypeList.AddRange(typeResult.Value.Map(x => new CustomCaseType(x, id++)));

            return caseTypeList;
        }

        public async Task<Result<IEnumerable<User>, AtlasError>> GetUsers()
        {
            if (_atlasIntegration == null)
            {
                return Result.Ok(Enumerable.Empty<User>());
            }

            var (users, error) = await _atlasIntegration.GetUsers().ConfigureAwait(false);
            if (string.IsNullOrEmpty(error))
            {
                return Result.Ok(users);
            }

            _telemetryManager.NotifyAtlasError(nameof(GetUsers), error);
            return new AtlasError(error);
        }

        public async Task<Result<ICollection<Item>, AtlasError>> GetCaseEvidence(Case atlasCase, AtlasIntegrationCaseMode caseMode)
        {
            // Mode None skips the server call and returns an empty array even when the client
            // exists.
            if (_atlasIntegration == null || caseMode == AtlasIntegrationCaseMode.None)
            {
                return Result<ICollection<Item>, AtlasError>.Ok(Array.Empty<Item>());
            }

            var (items, error) = await _atlasIntegration.GetItemsForCase(atlasCase).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(error))
            {
                _telemetryManager.NotifyAtlasError(nameof(GetCaseEvidence), error);
                return Result.Error(new AtlasError(error));
            }

            return Result.Ok(items);
        }

        public void UpdateConnectionFromSettings()
        {
            var serverUrl = _applicationSettings.Get<string>(SettingsKey.ATLAS_SERVER_URL);
            var apiKey = _applicationSettings.Get<string>(SettingsKey.ATLAS_API_KEY);
            var uniqueIdentifier = _machineInfo.UniqueIdentifier();

            // When this check fails, the client is cleared, so disabling the feature or blanking
            // the URL or key turns off every later call. When it passes, a new client is built
            // each time.
            if (Enabled && _featureManager[FEATURE_ATLASINTEGRATION].Enabled && !string.IsNullOrEmpty(serverUrl) && !string.IsNullOrEmpty(apiKey))
            {
                _atlasIntegration = _builder.BuildAtlasIntegration(
                    serverUrl,
                    apiKey,
                    new SoftwareAsset(AxiomProcess)
                    {
                        Manufacturer = ZaldaroForensics
                    },
                    new HardwareAsset(Dns.GetHostName()) 
                    {
                        IdentifyingNumber = uniqueIdentifier,
                        IdentifyingNumberType = string.IsNullOrEmpty(uniqueIdentifier) ? string.Empty : UniqueIdentifierType
                    });
            }
            else
            {
                _atlasIntegration = null;
            }
        }

        /// <summary>
        /// Applies only to records created after this call; null clears the creator.
        /// </summary>
        public void SelectUser(User? user)
        {
            _selectedUser = user;
        }

        /// <summary>
        /// Resolves the Atlas item for a search in order: the item already on the search, then a
        /// cached item for the same source, then a cached item for the parent search's source. It
        /// fills the search and the cache along the way.
        /// </summary>
        private bool HasExistingAtlasItem(ISearchDefinition searchDefinition)
        {
            // An item set on the search is cached under its source id, unless that id is already
            // cached, so later searches over the same source find it.
            if (searchDefinition.AtlasItem != null)
            {
                // Add source evidence to cache for other searches which may be using this same source
                if (!_sourceEvidenceItemCache.ContainsKey(searchDefinition.SourceEvidenceId))
                {
                    _sourceEvidenceItemCache.Add(searchDefinition.SourceEvidenceId, (searchDefinition.AtlasItem, null));
                }
                return true;
            }

            // A cached source copies its item onto this search; any cached exam is left as is.
            if (_sourceEvidenceItemCache.TryGetValue(searchDefinition.SourceEvidenceId, out var atlasValues))
            {
                searchDefinition.AtlasItem = atlasValues.Item1;
                return true;
            }

            // A child search with no cache entry of its own inherits its parent's item, and the
            // child id is cached so later lookups succeed directly. A missing parent gives
            // Guid.Empty, which skips this step.
            var parentId = searchDefinition.ParentSearchDefinition?.SourceEvidenceId ?? Guid.Empty;
            if (parentId != Guid.Empty && _sourceEvidenceItemCache.TryGetValue(parentId, out atlasValues))
            {
                searchDefinition.AtlasItem = atlasValues.Item1;
                _sourceEvidenceItemCache.Add(searchDefinition.SourceEvidenceId, (searchDefinition.AtlasItem, null));
                return true;
            }

            return false;
        }
    }
}
