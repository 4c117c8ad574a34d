// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.CaseHitConverter, from an assembly that cannot be had here.
// Turns an engine hit into a scanned hit: the case sources of its fragment locations, its artifact version,
// and one scanned fragment per fragment (values as text, byte arrays as attachments of the fragment's MIME type,
// application/octet-stream when it names none). A hit whose sources are not yet in the case goes back to the shared
// queue (when requeue is asked) and HitConverter.RequeuedHit is returned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Hits;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class CaseHitConverter : IHitConverter
    {
        private readonly IArtifactVersionCache _artifactVersionCache;
        private readonly IFragmentSourceHelper _fragmentSourceHelper;
        private readonly ISharedHitsCollection _sharedHits;
        private readonly IScannedHitFactories _factories = new ScannedHitFactories();

        public CaseHitConverter(IArtifactVersionCache artifactVersionCache, IFragmentSourceHelper fragmentSourceHelper, IDateTimeFormatter dateTimeFormatter, ISharedHitsCollection sharedHits)
        {
            _artifactVersionCache = artifactVersionCache ?? throw new ArgumentNullException(nameof(artifactVersionCache));
            _fragmentSourceHelper = fragmentSourceHelper ?? throw new ArgumentNullException(nameof(fragmentSourceHelper));
            _sharedHits = sharedHits;
        }

        public IScannedHit ConvertFoundHitToScannedHit(IProductConfig productConfig, IScan scan, ISearchInformation searchInfo, IArtifact artifact, IFoundHit hit, Type hunterType, IEnumerable<IFoundAnalyzerHit> analyzerHits, bool requeue)
        {
            if (artifact == null || hit == null)
            {
                return null;
            }

            var sources = new Dictionary<ISource, string>();
            bool carved = false;
            foreach (var location in hit.GetSources())
            {
                var caseSource = _fragmentSourceHelper.GetSourceForSearchableSource(location.Source, searchInfo);
                if (caseSource == null)
                {
                    if (requeue && _sharedHits != null)
                    {
                        _sharedHits.RequeueHit(artifact, hit, hunterType, analyzerHits);
                        return HitConverter.RequeuedHit;
                    }

                    return null;
                }

                carved |= IsCarving(location.Source.SearchType) || typeof(Zaldaro.Artifacts.Api.Hunters.ICarvedHunter).IsAssignableFrom(hunterType);
                if (!sources.ContainsKey(caseSource))
                {
                    sources.Add(caseSource, location.Offset?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
                }
            }

            if (sources.Count == 0)
            {
                return null;
            }

            var version = _artifactVersionCache.GetCaseArtifactVersion(artifact, productConfig);
            var fragments = hit
                .Where(pair => pair.Key != null && pair.Value?.Value != null)
                .Select(pair => ToScannedFragment(pair.Key.FriendlyValue, pair.Value.Value, (pair.Value as Fragment)?.MimeType))
                .ToList();
            return new ScannedHit(scan, new HitSource(sources), version, fragments, false, carved ? HitType.Carved : HitType.Parsed, null);
        }

        private IScannedHitFragment ToScannedFragment(string name, object value, string mimeType)
        {
            if (value is byte[] bytes)
            {
                return _factories.FragmentFactory.Create(name, null, _factories.AttachmentFactory.Create(bytes, mimeType ?? "application/octet-stream"));
            }

            if (value is string || !(value is IEnumerable list))
            {
                return _factories.FragmentFactory.Create(name, Convert.ToString(value, CultureInfo.InvariantCulture), null);
            }

            return _factories.FragmentFactory.Create(name, string.Join(", ", list.Cast<object>().Select(o => Convert.ToString(o, CultureInfo.InvariantCulture))), null);
        }

        private static bool IsCarving(SearchType type)
        {
            switch (type)
            {
                case SearchType.Unallocated:
                case SearchType.UnallocatedClusters:
                case SearchType.UnallocatedSpace:
                case SearchType.UnallocatedFileCarving:
                case SearchType.UnpartitionedSpace:
                case SearchType.UnpartitionedSourceCarving:
                case SearchType.FileSlack:
                case SearchType.FreeFileClusterSlack:
                case SearchType.CarvingMemory:
                case SearchType.MemoryRulesSearching:
                    return true;
                default:
                    return false;
            }
        }
    }
}
