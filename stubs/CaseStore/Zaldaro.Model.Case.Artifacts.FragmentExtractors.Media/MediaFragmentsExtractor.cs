// Stand-in for Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media.MediaFragmentsExtractor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media
{
    public class MediaFragmentsExtractor { }
}
