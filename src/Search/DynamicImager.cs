/*
 * Acquires evidence through dynamic imaging controllers and turns each acquired source into search
 * definitions paired with a Guid. Definitions are indexed by Id and grouped by controller, so each
 * controller acquires once per Run. Results then flow through ProcessResults, ProcessSources and
 * ConvertToSearchDefinitions. All of these are iterators, so no acquisition starts until Run's
 * sequence is enumerated, and enumerating it twice acquires twice. A result that completed with
 * errors marks the outcome on the shared scan state manager.
 */
using Zaldaro.Common.Interfaces;
using Zaldaro.Controls.Api;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.ApplicationSettings;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Search
{
    public class DynamicImager : IDynamicImager
    {
        private readonly IReadOnlyDictionary<Guid, DynamicImagingDefinition> _imagingDefinitions;
        private readonly IScanStateManager _scanStateManager;
        private readonly Application.Ief.Case.ICaseInfo _caseInfo;
        private readonly IApplicationSettings _appSettings;
        private readonly IEvidenceSourceToSearchDefinitionConverter _evidenceSourceToSearchDefinitionConverter;

        public DynamicImager(IEnumerable<DynamicImagingDefinition> definitions,
            IScanStateManager scanStateManager,
            Application.Ief.Case.ICaseInfo caseInfo,
            IApplicationSettings appSettings,
            IEvidenceSourceToSearchDefinitionConverter evidenceSourceToSearchDefinitionConverter)
        {
            Contract.RequireNotNull(scanStateManager, nameof(scanStateManager));
            Contract.RequireNotNull(caseInfo, nameof(caseInfo));
            Contract.RequireNotNull(appSettings, nameof(appSettings));
            Contract.RequireNotNull(evidenceSourceToSearchDefinitionConverter, nameof(evidenceSourceToSearchDefinitionConverter));
            // A null definitions sequence gives an empty dictionary, so Run yields nothing.
            // Duplicate Ids make ToDictionary throw here.
            _imagingDefinitions = definitions?.ToDictionary(def => def.Id, def => def) ??
                new Dictionary<Guid, DynamicImagingDefinition>();
            _scanStateManager = scanStateManager;
            _caseInfo = caseInfo;
            _appSettings = appSettings;
            _evidenceSourceToSearchDefinitionConverter = evidenceSourceToSearchDefinitionConverter;
        }

        /// <summary>
        /// Counts imaging definitions, not controllers, so three definitions on one controller
        /// still count as three.
        /// </summary>
        public int NumberOfSources => _imagingDefinitions.Count;

        public IEnumerable<Tuple<ISearchDefinition, Guid>> Run()
        {
            if (_imagingDefinitions.Any())
            {
                // Grouping uses the Controller's equality. For example, definitions with evidence
                // numbers E1, E2 and E3 on one controller give a single Acquire call with evidence
                // number "E1, E2, E3".
                var definitionsByController = _imagingDefinitions.Values.GroupBy(def => def.Controller);
                foreach (var group in definitionsByController)
                {
                    var controller = group.Key;
                    var evidenceNumber = CreateEvidenceNumber(@group);

                    // These paths depend only on case info and settings, so every controller gets
                    // the same values.
                    var acquirePath = PathHelper.CombinePaths(_caseInfo.AcquireImagePath, _caseInfo.AcquireImageFolder);
                    var casePath = PathHelper.CombinePaths(_caseInfo.CasePath, _caseInfo.CaseFolderName);
                    var tempPath = _appSettings.TempFolderPath(_caseInfo.FullCasePath);
                    var acquireResults = controller.Acquire(acquirePath, casePath, tempPath);
                    foreach (var searchDef in ProcessResults(acquireResults, evidenceNumber, tempPath))
                    {
                        yield return searchDef;
                    }
                }
            }
        }

        private static string CreateEvidenceNumber(IEnumerable<DynamicImagingDefinition> searchDefinitions)
        {
            return string.Join(", ", searchDefinitions.Select(d => d.MetaData.EvidenceNumber));
        }

        private IEnumerable<Tuple<ISearchDefinition, Guid>> ProcessResults(IEnumerable<IEvidenceAcquireResult> acquireResults, string evidenceNumber, string tempPath)
        {
            foreach (var acquireResult in acquireResults ?? Enumerable.Empty<IEvidenceAcquireResult>())
            {
                // The outcome is marked before this result's sources are yielded, even if the
                // result has no sources.
                if (acquireResult.CompletedWithErrors)
                {
                    _scanStateManager.SetScanOutcomeToCompletedWithErrors();
                }

                foreach (var item in ProcessSources(acquireResult.EvidenceSources, acquireResult.EvidenceId,
                    evidenceNumber, tempPath))
                {
                    yield return item;
                }
            }
        }

        private IEnumerable<Tuple<ISearchDefinition, Guid>> ProcessSources(IEnumerable<IEvidenceSource> sources, Guid evidenceId,
            string evidenceNumber, string tempPath)
        {
            foreach (var source in sources ?? Enumerable.Empty<IEvidenceSource>())
            {
                // Each source is kept only when the result's EvidenceId matches a definition Id.
                // Otherwise its sources are skipped with no log or error.
                if (_imagingDefinitions.TryGetValue(evidenceId, out var imgDef))
                {
                    foreach (var item in ConvertToSearchDefinitions(source, imgDef, evidenceNumber, tempPath))
                    {
                        yield return item;
                    }
                }
            }
        }

        private IEnumerable<Tuple<ISearchDefinition, Guid>> ConvertToSearchDefinitions(
            IEvidenceSource source,
            DynamicImagingDefinition imgDef,
            string evidenceNumber,
            string tempPath)
        {
            // Convert runs only when enumeration reaches this source, and its sequence is passed
            // through unchanged.
            var searchDefinitions = _evidenceSourceToSearchDefinitionConverter.Convert(
                source, tempPath, evidenceNumber, imgDef);

            foreach (var item in searchDefinitions)
            {
                yield return item;
            }
        }
    }
}
