// Stand-in for dtSearch.Engine.ExtractionOptions, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    public class ExtractionOptions { }
}
