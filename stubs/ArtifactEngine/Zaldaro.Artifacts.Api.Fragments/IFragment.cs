// Stand-in for Zaldaro.Artifacts.Api.Fragments.IFragment, from an assembly that cannot be had here.
// One value of a found hit and where it was found.
using System;
using System.Collections.Generic;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public interface IFragment
    {
        object Value { get; set; }

        ICollection<IFragmentLocation> Sources { get; }
    }
}
