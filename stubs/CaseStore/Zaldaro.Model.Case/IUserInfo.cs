// Stand-in for Zaldaro.Model.Case.IUserInfo, from an assembly that cannot be had here.
// A user of the case (an examiner).
using System;

namespace Zaldaro.Model.Case
{
    public interface IUserInfo : IEquatable<IUserInfo>
    {
        Guid UserInfoId { get; }

        Guid UserId { get; }

        string Name { get; }
    }
}
