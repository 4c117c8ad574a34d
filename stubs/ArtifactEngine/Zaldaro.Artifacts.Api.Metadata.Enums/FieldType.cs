// Stand-in for Zaldaro.Artifacts.Api.Metadata.Enums.FieldType, from an assembly that cannot be had here.
// The value kind of an artifact fragment.
using System;

namespace Zaldaro.Artifacts.Api.Metadata.Enums
{
    public enum FieldType
    {
        String = 0,
        Integer,
        Float,
        Boolean,
        DateTime,
        List,
        ByteArray,
        AddressByteArray,
        SIDByteArray,
        MultiValueKeywordList,
        Filetype,
    }
}
