// Stand-in for Zaldaro.Utilities.Helpers.FileRepresentations.EvidenceSourceResultType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Helpers.FileRepresentations
{
    public enum EvidenceSourceResultType { }
}
