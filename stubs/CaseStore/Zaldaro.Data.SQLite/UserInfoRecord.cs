// Stand-in for Zaldaro.Data.SQLite.UserInfoRecord, from an assembly that cannot be had here.
// A user row.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal sealed class UserInfoRecord : IUserInfo
    {
        public UserInfoRecord(Guid userInfoId, Guid userId, string name)
        {
            UserInfoId = userInfoId;
            UserId = userId;
            Name = name;
        }

        public Guid UserInfoId { get; }

        public Guid UserId { get; }

        public string Name { get; }

        public bool Equals(IUserInfo other) => other != null && other.UserInfoId == UserInfoId;

        public override bool Equals(object obj) => Equals(obj as IUserInfo);

        public override int GetHashCode() => UserInfoId.GetHashCode();
    }
}
