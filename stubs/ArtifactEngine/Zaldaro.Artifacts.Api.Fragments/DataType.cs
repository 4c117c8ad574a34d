// Stand-in for Zaldaro.Artifacts.Api.Fragments.DataType, from an assembly that cannot be had here.
// The case-side value kind of a hit fragment.
using System;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public enum DataType
    {
        String = 0,
        Integer,
        Float,
        Boolean,
        DateTime,
        List,
        ByteArray,
        Attachment,
    }
}
