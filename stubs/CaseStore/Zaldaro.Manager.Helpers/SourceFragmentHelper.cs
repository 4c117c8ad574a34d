// Stand-in for Zaldaro.Manager.Helpers.SourceFragmentHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Helpers
{
    public class SourceFragmentHelper { }
}
