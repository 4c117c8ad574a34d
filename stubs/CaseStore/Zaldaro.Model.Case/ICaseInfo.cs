// Stand-in for Zaldaro.Model.Case.ICaseInfo, from an assembly that cannot be had here.
// The case record.
using System;

namespace Zaldaro.Model.Case
{
    public interface ICaseInfo : IEquatable<ICaseInfo>
    {
        Guid CaseInfoId { get; }

        string Number { get; }

        string Name { get; }

        DateTime CreatedOn { get; }

        Guid CreatedBy { get; }

        DateTime? DeletedOn { get; }

        Guid? DeletedBy { get; }

        bool IsDeleted { get; }
    }
}
