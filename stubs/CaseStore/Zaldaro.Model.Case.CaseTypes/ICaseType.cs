// Stand-in for Zaldaro.Model.Case.CaseTypes.ICaseType, from an assembly that cannot be had here.
// A case type (for example "Fraud"): its number (0 for unset, 18 and up for custom types) and name.
namespace Zaldaro.Model.Case.CaseTypes
{
    public interface ICaseType
    {
        int Value { get; }

        string FriendlyName { get; }
    }
}
