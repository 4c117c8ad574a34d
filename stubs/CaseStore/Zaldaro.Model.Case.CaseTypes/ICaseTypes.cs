// Stand-in for Zaldaro.Model.Case.CaseTypes.ICaseTypes, from an assembly that cannot be had here.
// The case types known to the product.
using System.Collections.Generic;

namespace Zaldaro.Model.Case.CaseTypes
{
    public interface ICaseTypes : IEnumerable<ICaseType>
    {
    }
}
