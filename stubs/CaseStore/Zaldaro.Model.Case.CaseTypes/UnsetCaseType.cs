// Stand-in for Zaldaro.Model.Case.CaseTypes.UnsetCaseType, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case.CaseTypes
{
    /// <summary>No case type chosen.</summary>
    public class UnsetCaseType : ICaseType
    {
        public int Value => 0;

        public string FriendlyName => string.Empty;
    }
}
