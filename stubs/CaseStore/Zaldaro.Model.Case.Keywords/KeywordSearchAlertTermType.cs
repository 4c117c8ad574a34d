// Stand-in for Zaldaro.Model.Case.Keywords.KeywordSearchAlertTermType, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case.Keywords
{
    public enum KeywordSearchAlertTermType
    {
        Literal,
        RegularExpression,
    }
}
