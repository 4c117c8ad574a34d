// Stand-in for Zaldaro.Model.Case.Artifacts.FragmentExtractors.IMediaFragmentsExtractor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Artifacts.FragmentExtractors
{
    public interface IMediaFragmentsExtractor { }
}
