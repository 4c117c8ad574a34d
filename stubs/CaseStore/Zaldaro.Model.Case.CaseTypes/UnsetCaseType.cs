// Stand-in for Zaldaro.Model.Case.CaseTypes.UnsetCaseType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.CaseTypes
{
    /// <summary>No case type chosen.</summary>
    public class UnsetCaseType : ICaseType
    {
        public Guid Id => Guid.Empty;

        public string FriendlyName => string.Empty;
    }
}
