// Stand-in for Zaldaro.Manager.UserManager, from an assembly that cannot be had here.
// Users and their names, in SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class UserManager : IUserManager
    {
        private readonly DataStoreSQLite _store;

        public UserManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IUserInfo GetUserById(Guid userInfoId)
        {
            return _store.Query(
                "SELECT user_info_id, user_id, name FROM user_info WHERE user_info_id = @id",
                Read,
                ("@id", Text(userInfoId))).FirstOrDefault();
        }

        public Guid CreateUser(Guid userId)
        {
            _store.Execute("INSERT OR IGNORE INTO user (user_id) VALUES (@id)", ("@id", Text(userId)));
            return userId;
        }

        public IUserInfo CreateUserInfo(Guid userInfoId, Guid userId, string name)
        {
            _store.Execute(
                "INSERT OR REPLACE INTO user_info (user_info_id, user_id, name, created_on) VALUES (@id, @user, @name, @created)",
                ("@id", Text(userInfoId)), ("@user", Text(userId)), ("@name", name ?? string.Empty), ("@created", Text(DateTime.UtcNow)));
            return new UserInfoRecord(userInfoId, userId, name ?? string.Empty);
        }

        public IEnumerable<IUserInfo> GetActive()
        {
            return _store.Query("SELECT user_info_id, user_id, name FROM user_info ORDER BY created_on DESC, rowid DESC", Read);
        }

        private static IUserInfo Read(System.Data.SQLite.SQLiteDataReader r)
        {
            return new UserInfoRecord(RecordReader.ReadGuid(r, 0), RecordReader.ReadGuid(r, 1), RecordReader.String(r, 2));
        }
    }
}
