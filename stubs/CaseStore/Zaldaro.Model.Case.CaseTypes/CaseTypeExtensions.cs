// Stand-in for Zaldaro.Model.Case.CaseTypes.CaseTypeExtensions, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case.CaseTypes
{
    public static class CaseTypeExtensions
    {
        /// <summary>True for a real case type; false for null or the unset type.</summary>
        public static bool IsSet(this ICaseType caseType)
        {
            return caseType != null && !(caseType is UnsetCaseType) && caseType.Value != 0;
        }
    }
}
