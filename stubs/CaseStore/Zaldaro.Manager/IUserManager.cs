// Stand-in for Zaldaro.Manager.IUserManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IUserManager
    {
        /// <summary>The user info with this id, or null.</summary>
        IUserInfo GetUserById(Guid userInfoId);

        /// <summary>Records a user and returns its id.</summary>
        Guid CreateUser(Guid userId);

        IUserInfo CreateUserInfo(Guid userInfoId, Guid userId, string name);

        /// <summary>The users of the case, most recently added first.</summary>
        IEnumerable<IUserInfo> GetActive();
    }
}
