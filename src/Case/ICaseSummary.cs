/*
 * Holds one scan's summary in a single mutable object. This covers timings, output paths, case
 * identification, examiner and host details, which optional features were on, counts of keywords
 * and rules, results, and the exceptions raised. Scalar settings all have setters. Most
 * collections are get-only and must be filled in place, while a few (BacklogItemsToSearch, Notes
 * and the selected classifier lists) can be replaced whole. Platform keys both SearchItems and
 * BacklogItemsToSearch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Common.Interfaces;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Data.Ief;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Io;
using DiscUtils;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Features.AndroidKeystore;
using Zaldaro.Engine.Features.AppleKeychain;
using Zaldaro.Engine.Features.ExifTool;
using Zaldaro.Engine.Features.Volatility;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Common.Case
{
    public interface ICaseSummary
    {
        /// <summary>
        /// Settable, so the whole hit set can be swapped rather than only added to.
        /// </summary>
        Search.Artifacts.IArtifactHits ArtifactHits { get; set; }
        /// <summary>
        /// One tuple per result: the artifact category and name, its hit count and the evidence number it was found in.
        /// </summary>
        ICollection<(string Category, string Artifact, int Count, string ParentEvidenceNumber)> Results { get; }
        /// <summary>
        /// Lists string entries per Platform.
        /// </summary>
        IDictionary<Platform, List<string>> SearchItems { get; }
        IList<ISearchDefinitionSummary> Searches { get; }
        IList<IVerifiedImageSummary> VerifiedImages { get; }
        IList<IDecryptedImageSummary> DecryptedImages { get; }
        IList<Zaldaro.Jobs.Mem2Json.Mem2JsonResult> Mem2JsonResults { get; }
        IScanSourceInformation SourceInformation { get; set; }
        /// <summary>
        /// Read-only from this interface; monitors cannot be added through it.
        /// </summary>
        IReadOnlyList<Monitors.IResourceMonitor> ResourceMonitors { get; }
        /// <summary>
        /// The start and end times and the durations are stored separately. Nothing here derives
        /// SearchDuration from EndTime minus StartTime, so each value must be set.
        /// </summary>
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        TimeSpan SearchDuration { get; set; }
        /// <summary>
        /// Indexing, decryption and memory analysis each have their own duration field, independent
        /// of the search duration.
        /// </summary>
        TimeSpan IndexingDuration { get; set; }
        TimeSpan DecryptionDuration { get; set; }
        TimeSpan MemoryAnalysisDuration { get; set; }
        string OutputFolder { get; set; }
        ScanStatus Outcome { get; set; }
        /// <summary>
        /// Get-only, so exceptions are added to the existing collection.
        /// </summary>
        ICollection<Exception> Exceptions { get; }
        string ProductName { get; set; }
        /// <summary>
        /// A settable Dictionary, keyed by Platform like SearchItems, holding one BacklogItem per
        /// platform.
        /// </summary>
        Dictionary<Platform, BacklogItem> BacklogItemsToSearch { get; set; }
        string ImageOutputPath { get; set; }
        string DecryptedImageOutputPath { get; set; }
        string Examiner { get; set; }
        string UserName { get; set; }
        string HostName { get; set; }
        string CaseNumber { get; set; }
        ICaseType CaseType { get; set; }
        string CaseDescription { get; set; }
        /// <summary>
        /// Kept apart from CaseDescription, so the two descriptions can differ.
        /// </summary>
        string AtlasCaseDescription { get; set; }
        /// <summary>
        /// Nullable, so null is a third state separate from true and false.
        /// </summary>
        bool? HasConsent { get; set; }
        bool DeDupingOn { get; set; }
        bool ImageHashingEnabled { get; set; }
        bool ImageSegmentationEnabled { get; set; }
        /// <summary>
        /// Stored independently of ImageSegmentationEnabled; nothing here links the two.
        /// </summary>
        long SegmentSize { get; set; }
        string AcquireCompressionType { get; set; }
        bool AcquireCleanup { get; set; }
        int KeywordCount { get; set; }
        int YaraRuleFilesCount { get; set; }
        int KeywordRegexCount { get; set; }
        int SearchAlertCount { get; set; }
        bool PictureCategorizationEnabled { get; set; }
        bool SkipFilesByHashEnabled { get; set; }
        bool ChatClassifiersEnabled { get; set; }
        /// <summary>
        /// Null is allowed here; the list is separate from the ChatClassifiersEnabled flag, as with
        /// the picture classifiers below.
        /// </summary>
        IEnumerable<string>? SelectedChatClassifiers { get; set; }
        bool PictureClassifiersEnabled { get; set; }
        IEnumerable<string>? SelectedPictureClassifiers { get; set; }
        bool DafEnabled { get; set; }
        bool LogoSet { get; set; }
        IScan Scan { get; set; }
        bool SearchArchives { get; set; }
        bool SearchMobileBackups { get; set; }
        bool TagFilesByMatchingHash { get; set; }
        string OcrStatusDescription { get; set; }
        /// <summary>
        /// Unsigned, so the depth cannot be negative.
        /// </summary>
        uint MaxNestedContainerDepth { get; set; }
        bool IsTraining { get; set; }
        long PhotoDNADistanceThreshold { get; set; }
        SearchingMode SearchingMode { get; set; }
        bool FbeEnabled { get; set; }
        /// <summary>
        /// Either bound may be null on its own. Whether hits without a date are kept is a separate
        /// flag.
        /// </summary>
        DateTime? ArtifactHitFilterTimeWindowStart { get; set; }
        DateTime? ArtifactHitFilterTimeWindowEnd { get; set; }
        bool ArtifactHitFilterIncludeNoDateTimeHits { get; set; }
        /// <summary>
        /// The mode, keywords and match counts are all nullable. The counter maps each keyword to
        /// its number of matches.
        /// </summary>
        PrivilegedContentMode? PrivilegedContentMode { get; set; }
        IEnumerable<ITaggableKeyword>? PrivilegedContentKeywords { get; set; }
        IReadOnlyDictionary<ITaggableKeyword, int>? PrivilegedContentKeywordMatchCounter { get; set; }
        /// <summary>
        /// Nullable, so there may be no list at all rather than an empty one.
        /// </summary>
        List<string>? Notes { get; set; }
        bool AtlasEnabled { get; set; }
        bool MitreAttackScanningEnabled { get; set; }
    }
}
