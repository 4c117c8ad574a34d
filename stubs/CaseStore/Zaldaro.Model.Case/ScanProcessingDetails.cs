// Stand-in for Zaldaro.Model.Case.ScanProcessingDetails, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case
{
    public enum ScanProcessingDetails
    {
        SearchingMode,
        Instruction_ArtifactHitFilter_IncludeNoDateTime,
        Instruction_ArtifactHitFilter_TimeWindowEnd,
        Instruction_ArtifactHitFilter_TimeWindowStart,
        Instruction_AtlasEnabled,
        Instruction_CasePath,
        Instruction_CsamCategorizationEnabled,
        Instruction_EnableDeDuping,
        Instruction_EnableDecrypt,
        Instruction_IsTraining,
        Instruction_KeywordCount,
        Instruction_MitreAttackScanningEnabled,
        Instruction_NestedContainerDepth,
        Instruction_OcrEnabled,
        Instruction_PhotoDNADistanceThreshold,
        Instruction_PrivilegedContentKeywords,
        Instruction_PrivilegedContentMode,
        Instruction_ProductVersionNumber,
        Instruction_RegexCount,
        Instruction_SearchInContainerFiles,
        Instruction_SearchInMobileBackups,
        Instruction_SearchingMode,
        Instruction_SkipFilesByHashEnabled,
        Instruction_TagFilesByMatchingHash,
        Instruction_TrustHash,
        Instruction_YaraRuleCount,
        Processing_DecryptionTime,
        Processing_IndexingTime,
        Processing_MemoryAnalysisTime,
        Processing_Notes,
        Processing_SearchTime,
    }
}
