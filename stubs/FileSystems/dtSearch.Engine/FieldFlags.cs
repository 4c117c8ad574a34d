// Stand-in for dtSearch.Engine.FieldFlags, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    public class FieldFlags { }
}
