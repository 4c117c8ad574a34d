// Stand-in for Zaldaro.Model.Case.CaseTypes.CaseTypes, from an assembly that cannot be had here.
// The case types a product offers, as given to it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Model.Case.CaseTypes
{
    public class CaseTypes : ICaseTypes
    {
        private readonly List<ICaseType> _caseTypes;

        public CaseTypes(IEnumerable<ICaseType> caseTypes)
        {
            _caseTypes = (caseTypes ?? Enumerable.Empty<ICaseType>()).Where(t => t != null).ToList();
        }

        public IEnumerator<ICaseType> GetEnumerator()
        {
            return _caseTypes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
