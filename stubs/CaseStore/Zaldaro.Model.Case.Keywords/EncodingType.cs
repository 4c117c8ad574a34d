// Stand-in for Zaldaro.Model.Case.Keywords.EncodingType, from an assembly that cannot be had here.
namespace Zaldaro.Model.Case.Keywords
{
    public enum EncodingType
    {
        Ascii,
        Utf8,
        Utf16LittleEndian,
        Utf16BigEndian,
    }
}
