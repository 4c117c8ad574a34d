// Stand-in for dtSearch.Engine.FieldFlags, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    [Flags]
    public enum FieldFlags
    {
        dtsoFfDefault = 0,
        dtsFldIntVirtual = 0x0001,
        dtsFldIntCurrencyAsNumber = 0x0002,
    }
}
