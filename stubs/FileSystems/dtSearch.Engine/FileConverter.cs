// Stand-in for dtSearch.Engine.FileConverter, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    public class FileConverter { }
}
