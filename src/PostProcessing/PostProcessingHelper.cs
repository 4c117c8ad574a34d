/*
 * Reads stored scan data from a case, through a case querier over the configured output directory,
 * to recover earlier settings for post-processing. Each public method gets its own querier from
 * TryCreateCaseQuerier and runs a query lambda against the manager provider. Those lambdas walk
 * the scans of every case, deserialize each scan's "ScanDef" attribute into a ScanDefinition with
 * the shared serializer settings, and turn to DerivedSearchDefinitionManager when the direct
 * search definitions hold no match. The results serve source reloading, artifact selection,
 * carving checks, copying earlier settings into a new scan definition, and reading job attributes
 * for the scan that owns a search definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Jobs;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Model.JobKeys;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.PostProcessing
{
    public sealed class PostProcessingHelper : IPostProcessingHelper
    {
        /// <summary>
        /// Attribute keys read from the case: jobParams and jobVersion on jobs, ScanDef on scans (a
        /// JSON ScanDefinition), and the CPS tags config on CPS analysis jobs.
        /// </summary>
        private const string JobParams = "jobParams";
        private const string JobVersion = "jobVersion";
        private const string ScanDef = "ScanDef";
        private const string CPSTagsConfig = "CPS tags config";

        private readonly ICaseQuerierFactory _caseQuerierFactory;
        private readonly ISearchDefinitionHelper _searchDefinitionHelper;
        /// <summary>
        /// Used both to open the case querier and as the output location passed to LoadFileSystem.
        /// </summary>
        private readonly string _caseOutputDirectory;
        private readonly string _tempDir;
        private readonly JsonSerializerSettings _serializerSettings;
        private readonly ILogger _logger;

        public PostProcessingHelper(ICaseQuerierFactory caseQuerierFactory, ISearchDefinitionHelper searchDefinitionHelper, string caseOutputDirectory, string tempDir, JsonSerializerSettings serializerSettings, ILogger logger)
        {
            _caseQuerierFactory = caseQuerierFactory;
            _searchDefinitionHelper = searchDefinitionHelper;
            _caseOutputDirectory = caseOutputDirectory;
            _tempDir = tempDir;
            _serializerSettings = serializerSettings;
            _logger = logger;
        }

        /// <summary>
        /// Returns true only when at least one unencrypted search definition for the evidence is
        /// found; the out list is never null. Direct search definitions from every scan's ScanDef
        /// are tried first, and derived ones only when none match.
        /// </summary>
        public bool TryGetPreviousSearchDefinitionsForEvidence(Guid sourceEvidenceId, out ICollection<ISearchDefinition> searchDefinitions)
        {
            searchDefinitions = new List<ISearchDefinition>();

            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return false;
            }

            // TryQuery is blocked on through .Result below, so this method runs synchronously.
            var qResult = caseQuerier.TryQuery<IEnumerable<ISearchDefinition>>((manager, _) =>
            {
                var scans = manager.Case.GetAll().SelectMany(caseInfo => manager.Scan.GetScansForCase(caseInfo)).ToList();
                // Shared by the Where filters so a search definition whose Guid appears in several
                // scans is kept once, first occurrence winning; because of the short-circuit &&,
                // Add runs only for definitions of this evidence.
                var searchDefIds = new HashSet<string>();

                //Query scans first
                var sd = scans.SelectMany(scan =>
                {
                    var scanDef = manager.Scan.GetScanAttribute(scan, ScanDef)?.Value;
                    if(scanDef == null)
                    {
                        return new List<SearchDefinition>();
                    }

                    var scanDefinition = JsonConvert.DeserializeObject<ScanDefinition>(scanDef, _serializerSettings);

                    return scanDefinition.SearchDefinitions.Where(x => x.SourceEvidenceId.Equals(sourceEvidenceId) && searchDefIds.Add(x.Guid));
                }).ToList();

                // The derived lookup below runs only when no scan lists the evidence directly.
                if(sd.Any())
                {
                    return sd;
                }

                var derivedSearchDefManager = new DerivedSearchDefinitionManager(manager, _serializerSettings);

                return scans.SelectMany(scan =>
                    derivedSearchDefManager.GetSearchDefinitions(scan).Where(x => x.SourceEvidenceId.Equals(sourceEvidenceId) && searchDefIds.Add(x.Guid)));

            }, CancellationToken.None);

            searchDefinitions = qResult.Result.Value.ToList();
            // With no plain definitions, encrypted ones are looked up only so the case can be
            // reported; the method returns false either way.
            if(!searchDefinitions.Any())
            {
                // Output dir may be encrypted
                var encSds = caseQuerier.TryQuery<IEnumerable<ISearchDefinition>>((manager, _) =>
                {
                    var scans = manager.Case.GetAll().SelectMany(caseInfo => manager.Scan.GetScansForCase(caseInfo)).ToList();
                    var searchDefIds = new HashSet<string>();

                    return scans.SelectMany(scan =>
                    {
                        var scanDef = manager.Scan.GetScanAttribute(scan, ScanDef)?.Value;
                        if(scanDef == null)
                        {
                            return Enumerable.Empty<ISearchDefinition>();
                        }

                        var scanDefinition = JsonConvert.DeserializeObject<ScanDefinition>(scanDef, _serializerSettings);

                        return scanDefinition.EncryptedSearchDefinitions.Where(x => x.SourceEvidenceId.Equals(sourceEvidenceId) && searchDefIds.Add(x.Guid));
                    });
                }, CancellationToken.None).Result.Value.ToList();

                // The same message goes to the CLI logger and the injected logger.
                if(encSds.Any())
                {
                    var message = string.Format("Encrypted source {0} is not supported for source reloading. Scan the decrypted source instead.", sourceEvidenceId);
                    CliLogger.Instance.Fatal(message);
                    _logger.Fatal(message);
                }

                return false;
            }

            // Every definition is flagged to reload sources and gets its file system loaded into
            // the temp and output directories before the single keychain proxy update runs over
            // the whole set.
            foreach(var sd in searchDefinitions)
            {
                sd.ReloadSources = true;
                _searchDefinitionHelper.LoadFileSystem(sd, _tempDir, _caseOutputDirectory);
            }

            _searchDefinitionHelper.UpdateFileSystemForKeychainProxyLocations(searchDefinitions);

            return true;
        }

        /// <summary>
        /// Returns the artifact tags of the scan definition that owns the search definition, or an
        /// empty list when the querier fails or the id is in no scan.
        /// </summary>
        public async Task<IReadOnlyCollection<string>> TryGetArtifactsForSearchDefinition(string searchDefinitionId, Platform platform, IEnumerable<string> defaultArtifacts)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return new List<string>();
            }

            var result = await caseQuerier.TryQuery((manager, _) => LookupSearchDefinitionId(manager, searchDefinitionId), CancellationToken.None);

            var (scanDefinition, searchDefinition) = result.Value;
            if(scanDefinition is null || searchDefinition is null)
            {
                return new List<string>();
            }

            // Keeps the tags of each platform key whose bits are all set in the requested flags;
            // e.g. a request of Windows|Mac against keys Windows and Linux yields only the Windows
            // tags.
            var artifactArgs = scanDefinition.ArtifactTagsByPlatform.Where(kvp => platform.HasFlag(kvp.Key)).SelectMany(kvp => kvp.Value).ToList();
            // Default artifacts are used only when no tags matched, the search definition's
            // platform lies within the requested flags and its BacklogDepth is positive.
            if(!artifactArgs.Any() && platform.HasFlag(searchDefinition.Platform) && searchDefinition.BacklogDepth > 0)
            {
                // Check if this was an ArtifactOnly scan and there is no artifacts selection
                artifactArgs = defaultArtifacts.ToList();
            }

            return artifactArgs;
        }

        /// <summary>
        /// Evidence without carving in its search mode is always kept; carving evidence is kept
        /// when CheckFailedCarvingScans returns true or includingCarvedEvidences is set.
        /// </summary>
        public async Task<IEnumerable<ISourceEvidence>> GetSourceEvidencesForCase(bool includingCarvedEvidences)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return Enumerable.Empty<ISourceEvidence>();
            }

            var result = await caseQuerier.TryQuery((manager, _) =>
                manager.Case.GetAll()
                    .SelectMany(caseInfo => manager.Source.GetSourceEvidenceByCase(caseInfo))
                    .Where(x => !x.SearchMode.IncludesCarving() || CheckFailedCarvingScans(x.SourceEvidenceId) || includingCarvedEvidences)
                    .ToList(),
                CancellationToken.None);

            return result.Value;
        }

        /// <summary>
        /// Returns false when the querier fails or no evidence has this id; otherwise true, with
        /// isCarved telling whether the evidence's search mode includes carving.
        /// </summary>
        public bool TryCheckSourceEvidenceIsAlreadyCarved(string sourceEvidenceId, out bool isCarved)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                isCarved = false;
                return false;
            }

            // Set inside the query lambda and read only after .Result has blocked until the query
            // finished.
            var includesCarving = false;
            var result = caseQuerier.TryQuery((manager, _) =>
            {
                var sourceEvidence = manager.Source.GetEvidence(Guid.Parse(sourceEvidenceId));
                if(sourceEvidence == null)
                {
                    return false;
                }
                includesCarving = sourceEvidence.SearchMode.IncludesCarving();
                return true;
            }, CancellationToken.None).Result;

            isCarved = includesCarving;
            return result.Value;
        }

        /// <summary>
        /// Looks at every scan of the evidence, taking each scan's own SearchingMode attribute when
        /// present and the evidence's mode otherwise. Returns false at once if a carving-only scan
        /// is Cancelling, and true if at least one carving-only scan exists; e.g. a carving-only
        /// scan in another status plus a full scan gives true, while adding a Cancelling
        /// carving-only scan gives false.
        /// </summary>
        public bool CheckFailedCarvingScans(Guid sourceEvidenceId)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return false;
            }

            return caseQuerier.TryQuery((manager, _) =>
            {
                var sourceEvidence = manager.Source.GetEvidence(sourceEvidenceId);
                if(sourceEvidence == null)
                {
                    return false;
                }

                var scans = manager.Scan.GetAllScansForEvidence(sourceEvidence);
                var wasCarved = false;

                foreach(var scan in scans)
                {
                    var searchingModeAttr = manager.Scan.GetScanAttribute(scan, ScanProcessingDetails.SearchingMode.ToString());
                    // The attribute holds the enum name; Enum.Parse throws if it matches no
                    // SearchingMode value.
                    var searchingMode = searchingModeAttr != null ? (SearchingMode)Enum.Parse(typeof(SearchingMode), searchingModeAttr.Value) : sourceEvidence.SearchMode;
                    if(searchingMode.IsCarvingOnly())
                    {
                        if(scan.Status == ScanStatus.Cancelling)
                        {
                            return false;
                        }

                        wasCarved = true;
                    }
                }

                return wasCarved;
            }, CancellationToken.None).Result.Value;
        }

        public async Task ImbueScanDefWithPreviousSettings(ScanDefinition scanDefinition, Guid sourceEvidenceId, IOptionsManager optionsManager)
        {
            await ImbueScanDefWithPreviousSettings(scanDefinition, sourceEvidenceId, optionsManager, null);
        }

        /// <summary>
        /// Copies settings from the first earlier scan definition that covers the evidence into the
        /// given one. With none found, only the hash sets, keywords, keyword files and search type
        /// are reset; every other field keeps its current value.
        /// </summary>
        public async Task ImbueScanDefWithPreviousSettings(ScanDefinition scanDefinition, Guid sourceEvidenceId, IOptionsManager optionsManager, Func<string, Platform, bool>? artifactFilter)
        {
            var prevScanDef = await GetScanDefinition(sourceEvidenceId);
            if(prevScanDef == null)
            {
                // Clear options that cannot be mixed
                scanDefinition.EnabledHashSets = Array.Empty<Guid>();
                scanDefinition.Keywords = Array.Empty<Keyword>();
                scanDefinition.KeywordFiles = Array.Empty<KeywordFile>();
                scanDefinition.KeywordSearchType = KeywordSearchType.None;
                return;
            }

            if(artifactFilter != null)
            {
                // The Where is deferred, so the filter runs each time a platform's tag list is
                // enumerated.
                scanDefinition.ArtifactTagsByPlatform = prevScanDef.ArtifactTagsByPlatform.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Where(a => artifactFilter(a, kvp.Key)));
            }
            else
            {
                scanDefinition.ArtifactTagsByPlatform = prevScanDef.ArtifactTagsByPlatform;
            }

            scanDefinition.EnabledHashSets = prevScanDef.EnabledHashSets;
            scanDefinition.Keywords = prevScanDef.Keywords;
            scanDefinition.KeywordFiles = prevScanDef.KeywordFiles;
            scanDefinition.KeywordSearchType = prevScanDef.KeywordSearchType;
            // Earlier options are merged into the caller's manager, which then becomes this scan
            // definition's manager, so the caller's instance is changed.
            optionsManager.Merge(prevScanDef.OptionsManager);
            scanDefinition.OptionsManager = optionsManager;
            scanDefinition.BacklogItemsToSearch = prevScanDef.BacklogItemsToSearch;
            scanDefinition.MaxNestedContainerDepth = prevScanDef.MaxNestedContainerDepth;
            scanDefinition.OcrStatusDescription = prevScanDef.OcrStatusDescription;
            scanDefinition.TimeWindowStart = prevScanDef.TimeWindowStart;
            scanDefinition.TimeWindowEnd = prevScanDef.TimeWindowEnd;
            scanDefinition.PrivilegedContentMode = prevScanDef.PrivilegedContentMode;
            scanDefinition.PrivilegedContentKeywords = prevScanDef.PrivilegedContentKeywords;
            scanDefinition.IncludeNoDateTimeHits = prevScanDef.IncludeNoDateTimeHits;
        }

        /// <summary>
        /// Reads jobParams and jobVersion for each job of the given type in the scan owning the
        /// search definition, pairing them as SerializedJobArgs.
        /// </summary>
        public async Task<IEnumerable<ISerializedJobArgs>> GetClassifiersByJobType(Guid jobTypeKey, string searchDefinitionId)
        {
            return await GetJobAttributesByJobType(jobTypeKey, (manager, job) =>
            {
                var serializedJobParams = manager.JobStatusManager.GetJobAttribute(job.JobId, JobParams);
                var value = serializedJobParams.Value;

                var serializedJobVersion = manager.JobStatusManager.GetJobAttribute(job.JobId, JobVersion);
                var jobVersionString = serializedJobVersion.Value;
                // Convert.ToInt32 gives 0 for a null string and throws FormatException for
                // non-numeric text.
                var jobVersion = Convert.ToInt32(jobVersionString);

                return new SerializedJobArgs(jobVersion, value);
            }, searchDefinitionId);
        }

        /// <summary>
        /// Same lookup as the classifiers, fixed to the CPS analysis job type and returning the raw
        /// CPS tags config value of each job.
        /// </summary>
        public async Task<IEnumerable<string>> GetCPSArgsFromSearchDefId(string searchDefinitionId)
        {
            return await GetJobAttributesByJobType(new CPSAnalysisJobKey().Id, (manager, job) =>
            {
                var serializedJobParams = manager.JobStatusManager.GetJobAttribute(job.JobId, CPSTagsConfig);
                return serializedJobParams.Value;
            }, searchDefinitionId);
        }

        /// <summary>
        /// Finds scans whose ScanDef contains the search definition directly or through a derived
        /// definition, then maps each job of the given type in the first such scan through
        /// readTable; empty when the querier fails or no scan matches.
        /// </summary>
        private async Task<IEnumerable<T>> GetJobAttributesByJobType<T>(Guid jobTypeKey, Func<IManagerProvider, ICaseJob, T> readTable, string searchDefinitionId)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return Enumerable.Empty<T>();
            }

            var qResult = await caseQuerier.TryQuery<IEnumerable<T>>((manager, _) =>
            {
                var cases = manager.Case.GetAll().ToList();

                var scans = cases.SelectMany(caseInfo => manager.Scan.GetScansForCase(caseInfo)).ToList();
                var derivedSearchDefManager = new DerivedSearchDefinitionManager(manager, _serializerSettings);

                var scanIds = scans.Where(scan =>
                {
                    var scanDef = manager.Scan.GetScanAttribute(scan, ScanDef)?.Value;

                    // Scans without a ScanDef attribute are skipped, so their derived definitions
                    // are never checked.
                    if(scanDef == null)
                    {
                        return false;
                    }

                    var scanDefinition = JsonConvert.DeserializeObject<ScanDefinition>(scanDef, _serializerSettings);

                    return scanDefinition.SearchDefinitions.Any(x => x.Guid == searchDefinitionId) || derivedSearchDefManager.GetSearchDefinitions(scan).Any(x => x.Guid == searchDefinitionId);
                }).ToList();

                if(!scanIds.Any())
                {
                    return Enumerable.Empty<T>();
                }

                // Only jobs of the first matching scan are read.
                return manager.JobStatusManager.GetAllJobsWithJobTypeKey(jobTypeKey)
                    .Where(y => y.ScanId == scanIds.First().ScanId)
                    .Select(y => readTable(manager, y)).ToList();
            }, CancellationToken.None);

            return qResult.Value;
        }

        /// <summary>
        /// Any exception from the factory is turned into a fatal log naming the directory and the
        /// error; caseQuerier stays null on failure.
        /// </summary>
        private bool TryCreateCaseQuerier(out ICaseQuerier caseQuerier)
        {
            caseQuerier = null;

            try
            {
                caseQuerier = _caseQuerierFactory.Create(_caseOutputDirectory);
            }
            catch(Exception ex)
            {
                var message = "Invalid output case at " + _caseOutputDirectory + ": " + ex.Message;
                CliLogger.Instance.Fatal(message);
                _logger.Fatal(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first scan, in case then scan order, whose definition holds the id directly
        /// or among its derived definitions, paired with that search definition; a pair of nulls
        /// when none does.
        /// </summary>
        private (ScanDefinition? scanDefinition, ISearchDefinition? searchDefinition) LookupSearchDefinitionId(IManagerProvider manager, string searchDefinitionId)
        {
            var cases = manager.Case.GetAll().ToList();
            var scans = cases.SelectMany(caseInfo => manager.Scan.GetScansForCase(caseInfo)).ToList();
            var derivedSearchDefManager = new DerivedSearchDefinitionManager(manager, _serializerSettings);

            foreach(var scan in scans)
            {
                var scanDef = manager.Scan.GetScanAttribute(scan, ScanDef)?.Value;

                if(scanDef != null)
                {
                    var scanDefinition = JsonConvert.DeserializeObject<ScanDefinition>(scanDef, _serializerSettings);
                    var sd = scanDefinition.SearchDefinitions.FirstOrDefault(x => x.Guid == searchDefinitionId);

                    // Derived definitions are consulted only when the scan's direct list misses
                    // the id.
                    if(sd == null)
                    {
                        sd = derivedSearchDefManager.GetSearchDefinitions(scan).FirstOrDefault(x => x.Guid == searchDefinitionId);
                    }
                    if(sd != null)
                    {
                        return (scanDefinition: scanDefinition, searchDefinition: sd);
                    }
                }
            }
            return (null, null);
        }

        /// <summary>
        /// Returns the first scan definition, in case then scan order, whose direct or derived
        /// search definitions reference the evidence; null when the querier fails or nothing
        /// matches.
        /// </summary>
        private async Task<IScanDefinition?> GetScanDefinition(Guid sourceEvidenceId)
        {
            if(!TryCreateCaseQuerier(out var caseQuerier))
            {
                return null;
            }

            var result = await caseQuerier.TryQuery((manager, _) =>
            {
                var cases = manager.Case.GetAll().ToList();
                var scans = cases.SelectMany(caseInfo => manager.Scan.GetScansForCase(caseInfo)).ToList();
                var derivedSearchDefManager = new DerivedSearchDefinitionManager(manager, _serializerSettings);

                foreach(var scan in scans)
                {
                    var scanDef = manager.Scan.GetScanAttribute(scan, ScanDef)?.Value;
                    if(scanDef != null)
                    {
                        var scanDefinition = JsonConvert.DeserializeObject<ScanDefinition>(scanDef, _serializerSettings);
                        if(!scanDefinition.SearchDefinitions.Any(sd => sd.SourceEvidenceId == sourceEvidenceId))
                        {
                            // search definition may have been derived from another search definition
                            if(!derivedSearchDefManager.GetSearchDefinitions(scan).Any(sd => sd.SourceEvidenceId == sourceEvidenceId))
                            {
                                continue;
                            }
                        }

                        return scanDefinition;
                    }
                }

                return null;
            }, CancellationToken.None);

            // A query that did not complete yields null rather than its value.
            return result.Completed ? result.Value : null;
        }
    }
}
