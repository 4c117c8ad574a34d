/*
 * Mutable data holder for one scan's case summary, used through ICaseSummary. Callers fill it
 * during and around a scan. DatabaseCaseSummaryWriter then reads the timings, counts, flags and
 * lists and records them as scan attributes. Collection properties that have only getters start as
 * empty lists, so callers add to them and never replace them. Scalar and reference properties
 * start at their defaults (zero, false, null) until a caller sets them. The writer treats a zero
 * duration or a null value as "not recorded".
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Common.Interfaces;
using Zaldaro.Engine.Common.Monitors;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Model.Case;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Contracts;
using Zaldaro.Axiom.Common.Keywords;

namespace Zaldaro.Engine.Common.Case
{
	public class CaseSummary : ICaseSummary
	{
		/// <summary>
		/// Delegates to the main constructor with a fresh empty list, so ResourceMonitors is never
		/// null even when no monitors are supplied.
		/// </summary>
		public CaseSummary()
			: this(new List<IResourceMonitor>())
		{
		}

		public CaseSummary(IReadOnlyList<IResourceMonitor> resourceMonitors)
		{
			// A null monitor list is rejected here; an empty list is accepted.
			Contract.RequireNotNull(resourceMonitors, nameof(resourceMonitors));
			ResourceMonitors = resourceMonitors;
		}

		/// <summary>
		/// The high level results from searching. For example: number of artifact hits matched, illicit filenames matched,
		/// filenames matched known.
		/// </summary>
		public ICollection<(string Category, string Artifact, int Count, string ParentEvidenceNumber)> Results { get; } = new List<(string Category, string Artifact, int Count, string ParentEvidenceNumber)>();

		/// <summary>
		/// Starts empty. Each platform key maps to its own list of strings, which callers create
		/// and add.
		/// </summary>
		public IDictionary<Platform, List<string>> SearchItems { get; } = new Dictionary<Platform, List<string>>();

		public IList<ISearchDefinitionSummary> Searches { get; } = new List<ISearchDefinitionSummary>();

		/// <summary>
		/// Details of any verified drives whose hashes matched images taken using Axiom Acquire Mount Tool.
		/// </summary>
		public IList<Zaldaro.Common.Interfaces.IVerifiedImageSummary> VerifiedImages { get; } = new List<Zaldaro.Common.Interfaces.IVerifiedImageSummary>();

		/// <summary>
		/// Details of any decrypted drives
		/// </summary>
		public IList<Zaldaro.Common.Interfaces.IDecryptedImageSummary> DecryptedImages { get; } = new List<Zaldaro.Common.Interfaces.IDecryptedImageSummary>();

		public IList<Mem2JsonResult> Mem2JsonResults { get; } = new List<Mem2JsonResult>();

		/// <summary>
		/// Unlike the get-only collections, this has a setter, so a caller can replace it,
		/// including with null.
		/// </summary>
		public ICollection<Exception> Exceptions { get; set; } = new List<Exception>();

		/// <summary>
		/// Has a setter and may be null; the writer checks Notes with a null-conditional before
		/// serialising it.
		/// </summary>
		public List<string> Notes { get; set; } = new List<string>();

		/// <summary>
		/// Left null until a caller assigns it.
		/// </summary>
		public IArtifactHits ArtifactHits { get; set; }
		public IScanSourceInformation SourceInformation { get; set; }

		public IReadOnlyList<IResourceMonitor> ResourceMonitors { get; }

		/// <summary>
		/// StartTime and EndTime are stored as given; nothing here derives the durations below from
		/// them.
		/// </summary>
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		/// <summary>
		/// The writer always records search and indexing time in seconds. It skips decryption and
		/// memory analysis time while they stay TimeSpan.Zero.
		/// </summary>
		public TimeSpan SearchDuration { get; set; }
		public TimeSpan IndexingDuration { get; set; }
		public TimeSpan DecryptionDuration { get; set; }
		public TimeSpan MemoryAnalysisDuration { get; set; }
		public string OutputFolder { get; set; }

		public ScanStatus Outcome { get; set; }

		public string ProductName { get; set; }

		public Dictionary<Platform, BacklogItem> BacklogItemsToSearch { get; set; }
		public string ImageOutputPath { get; set; }

		public string DecryptedImageOutputPath { get; set; }
		public string Examiner { get; set; }
		public string UserName { get; set; }
		public string HostName { get; set; }

		public string CaseNumber { get; set; }
		public ICaseType CaseType { get; set; }
		public string CaseDescription { get; set; }
		public string AtlasCaseDescription { get; set; }

		/// <summary>
		/// Nullable, so "not set" stays distinct from an explicit false.
		/// </summary>
		public bool? HasConsent { get; set; }

		public bool DeDupingOn { get; set; }

		public bool ImageHashingEnabled { get; set; }

		public bool ImageSegmentationEnabled { get; set; }
		public long SegmentSize { get; set; }
		public string AcquireCompressionType { get; set; }
		public bool AcquireCleanup { get; set; }

        /// <summary>
        /// Total count of search words, including additional words from regex
        /// </summary>
        public int KeywordCount { get; set; }

        /// <summary>
        /// Total count of YARA rule files included in the scan.
        /// </summary>
        public int YaraRuleFilesCount { get; set; }

        /// <summary>
        /// Total count of search words that include additional words from regex
        /// </summary>
        public int KeywordRegexCount { get; set; }

		/// <summary>
		/// Set by callers; the writer shown does not record it.
		/// </summary>
		public int SearchAlertCount { get; set; }

		public bool PictureCategorizationEnabled { get; set; }

		public bool SkipFilesByHashEnabled { get; set; }

		public bool ChatClassifiersEnabled { get; set; }

		public IEnumerable<string> SelectedChatClassifiers { get; set; }

		public bool PictureClassifiersEnabled { get; set; }

		public IEnumerable<string> SelectedPictureClassifiers { get; set; }

		public bool DafEnabled { get; set; }

		public bool LogoSet { get; set; }
		public IScan Scan { get; set; }
		public bool SearchArchives { get; set; }
		public bool SearchMobileBackups { get; set; }
		public bool TagFilesByMatchingHash { get; set; }
		public string OcrStatusDescription { get; set; }
		public uint MaxNestedContainerDepth { get; set; }
		public bool IsTraining { get; set; }
		public long PhotoDNADistanceThreshold { get; set; }
		public SearchingMode SearchingMode { get; set; }
		public bool FbeEnabled { get; set; }
		/// <summary>
		/// The writer passes each bound to ToString when it has a value and passes null when it
		/// does not.
		/// </summary>
		public DateTime? ArtifactHitFilterTimeWindowStart { get; set; }
		public DateTime? ArtifactHitFilterTimeWindowEnd { get; set; }
		public bool ArtifactHitFilterIncludeNoDateTimeHits { get; set; }
		public PrivilegedContentMode? PrivilegedContentMode { get; set; }
		/// <summary>
		/// The writer groups these by TagName, falling back to "Privileged Content" when TagName is
		/// null, and counts the keywords and regex keywords in each group.
		/// </summary>
		public IEnumerable<ITaggableKeyword> PrivilegedContentKeywords { get; set; }
		public IReadOnlyDictionary<ITaggableKeyword, int> PrivilegedContentKeywordMatchCounter { get; set; }
		public bool AtlasEnabled { get; set; }
		public bool MitreAttackScanningEnabled { get; set; }
	}
}
