/*
 * Records a case summary as named attributes on a scan through IScanManager rather than as a file.
 * WritePreScanSummary runs before the scan and stores instruction settings: version, counts,
 * toggles, filters and privileged-content keywords. Some of these attributes depend on the product
 * mode or on feature flags. WriteSummary runs after the scan and stores processing times, verified
 * images and notes. Each Stream overload delegates to its path overload and passes the case folder
 * from construction as the path. Each value is stored as a string, and attribute names come from
 * nameof on ScanProcessingDetails members.
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Features;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Axiom.Common.Features;
using Zaldaro.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Zaldaro.Axiom.Common.Keywords;

namespace Zaldaro.Engine.Common.Case
{
	public sealed class DatabaseCaseSummaryWriter : ICaseSummaryWriter
	{
		/// <summary>
		/// Feature ID checked before AtlasEnabled is recorded.
		/// </summary>
		private static readonly Guid AtlasIntegrationFeature = Guid.Parse("{35254E57-A71B-45A7-8412-2B6E454B5821}");

		private readonly IAxiomModeProvider _axiomModeProvider;
		private readonly IVersionHelper _versionHelper;
		private readonly string _caseFolder;
		private readonly IFeatureManager _featureManager;
		/// <summary>
		/// Feature ID checked, in corporate mode only, before the MITRE ATT&amp;CK flag is
		/// recorded.
		/// </summary>
		private static readonly Guid FEATURE_MITREATTACK = Guid.Parse("{67EDADBC-9E7C-418A-8F3E-70110BEA4182}");

		public DatabaseCaseSummaryWriter(IAxiomModeProvider axiomModeProvider, IVersionHelper versionHelper, string caseFolder, IFeatureManager featureManager)
		{
			_axiomModeProvider = axiomModeProvider;
			_versionHelper = versionHelper;
			_caseFolder = caseFolder;
			_featureManager = featureManager;
		}

		/// <summary>
		/// Records post-scan timings and extras. Durations are converted to seconds with the
		/// invariant culture, so 90.5 seconds becomes "90.5" whatever the machine locale is.
		/// </summary>
		public void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath)
		{
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Processing_SearchTime), summary.SearchDuration.TotalSeconds.ToString(CultureInfo.InvariantCulture));

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Processing_IndexingTime), summary.IndexingDuration.TotalSeconds.ToString(CultureInfo.InvariantCulture));
			// Search and indexing times are always written, even when zero. Decryption and memory
			// analysis times are written only when non-zero.
			if (summary.DecryptionDuration != TimeSpan.Zero)
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Processing_DecryptionTime), summary.DecryptionDuration.TotalSeconds.ToString(CultureInfo.InvariantCulture));
			}

			if (summary.MemoryAnalysisDuration != TimeSpan.Zero)
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Processing_MemoryAnalysisTime), summary.MemoryAnalysisDuration.TotalSeconds.ToString(CultureInfo.InvariantCulture));
			}

			// Verified images are stored as one JSON array and only when the list has at least one
			// entry.
			if (summary.VerifiedImages.Any())
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_TrustHash), JsonConvert.SerializeObject(summary.VerifiedImages));
			}

			// "== true" covers both a null Notes and an empty one, so neither adds the attribute.
			if (summary.Notes?.Any() == true)
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Processing_Notes), JsonConvert.SerializeObject(summary.Notes));
			}
		}

		/// <summary>
		/// Writes attributes only. The Processing_* values do not depend on the path, so passing
		/// the case folder changes nothing here.
		/// </summary>
		public void WriteSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream)
		{
			WriteSummary(summary, scanManager, scan, _caseFolder);
		}

		/// <summary>
		/// Records the scan's instruction settings before it runs. The outputPath argument becomes
		/// the Instruction_CasePath attribute.
		/// </summary>
		public void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, string outputPath)
		{
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_ProductVersionNumber), _versionHelper.GetPrintableCurrentVersion());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_EnableDeDuping), summary.DeDupingOn.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_KeywordCount), summary.KeywordCount.ToString());

			// The YARA rule count is recorded only in a corporate mode.
			if(_axiomModeProvider.IsAnyCorporateMode())
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_YaraRuleCount), summary.YaraRuleFilesCount.ToString());

				// The MITRE flag needs both a corporate mode and the feature being enabled.
				if (_featureManager[FEATURE_MITREATTACK].Enabled)
				{
					scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_MitreAttackScanningEnabled), summary.MitreAttackScanningEnabled.ToString());
				}
			}

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_RegexCount), summary.KeywordRegexCount.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_EnableDecrypt), summary.DafEnabled.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_SkipFilesByHashEnabled), summary.SkipFilesByHashEnabled.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_SearchInContainerFiles), summary.SearchArchives.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_SearchInMobileBackups), summary.SearchMobileBackups.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_TagFilesByMatchingHash), summary.TagFilesByMatchingHash.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_NestedContainerDepth), summary.MaxNestedContainerDepth.ToString());

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_CasePath), outputPath);
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_IsTraining), summary.IsTraining.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_OcrEnabled), summary.OcrStatusDescription);

			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_PhotoDNADistanceThreshold), summary.PhotoDNADistanceThreshold.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.SearchingMode), summary.SearchingMode.ToString());

			// For a null window bound, null is passed as the attribute value. A set bound is
			// formatted with the current culture's DateTime.ToString.
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_ArtifactHitFilter_TimeWindowStart), summary.ArtifactHitFilterTimeWindowStart?.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_ArtifactHitFilter_TimeWindowEnd), summary.ArtifactHitFilterTimeWindowEnd?.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_ArtifactHitFilter_IncludeNoDateTime), summary.ArtifactHitFilterIncludeNoDateTimeHits.ToString());

			// A null mode passes null as the value.
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_PrivilegedContentMode), summary.PrivilegedContentMode?.ToString());
			scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_PrivilegedContentKeywords), ConvertPrivilegedContentKeywordAttribute(summary.PrivilegedContentKeywords));

			// AtlasEnabled is recorded only when the Atlas integration feature is on.
			if (_featureManager[AtlasIntegrationFeature].Enabled)
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_AtlasEnabled), summary.AtlasEnabled.ToString());
			}

			// Picture categorisation is recorded only in law enforcement modes.
			if (_axiomModeProvider.IsAnyLawEnforcementMode())
			{
				scanManager.AddScanAttribute(scan, nameof(ScanProcessingDetails.Instruction_CsamCategorizationEnabled), summary.PictureCategorizationEnabled.ToString());
			}
		}

		/// <summary>
		/// The case folder from construction is written as Instruction_CasePath, in place of any
		/// stream location.
		/// </summary>
		public void WritePreScanSummary(ICaseSummary summary, IScanManager scanManager, IScan scan, Stream outStream)
		{
			WritePreScanSummary(summary, scanManager, scan, _caseFolder);
		}

		public void WritePostScanSummary(ICaseSummary summary, Stream outStream)
		{
		}

		public void WritePostScanSummary(ICaseSummary summary, string outputPath)
		{
		}

		/// <summary>
		/// Builds one line per tag name in the form "name:total:regexCount". Example: two untagged
		/// keywords, one of which is a regex, plus one keyword tagged "A", give "Privileged
		/// Content:2:1" and then "A:1:0".
		/// </summary>
		private string ConvertPrivilegedContentKeywordAttribute(IEnumerable<ITaggableKeyword> keywords)
		{
			// A null list yields null, so no keyword text is built. An empty list yields an empty
			// string.
			if (keywords is null)
			{
				return default;
			}

			var builder = new System.Text.StringBuilder();
			// Untagged keywords share the "Privileged Content" group. GroupBy keeps groups in the
			// order their first keyword appears.
			foreach (var group in keywords.GroupBy(x => x.TagName ?? "Privileged Content"))
			{
				// Each line ends with AppendLine, so the result ends with a line break.
				builder.Append(@group.Key)
					.Append(':')
					.Append(@group.Count())
					.Append(':')
					.Append(@group.Count(x => x.Regex))
					.AppendLine();
			}

			return builder.ToString();
		}
	}
}
