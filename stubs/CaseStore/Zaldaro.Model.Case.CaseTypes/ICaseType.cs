// Stand-in for Zaldaro.Model.Case.CaseTypes.ICaseType, from an assembly that cannot be had here.
// A case type (for example "Fraud"); the unset type has an empty id.
using System;

namespace Zaldaro.Model.Case.CaseTypes
{
    public interface ICaseType
    {
        Guid Id { get; }

        string FriendlyName { get; }
    }
}
